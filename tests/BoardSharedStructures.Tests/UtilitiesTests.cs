/*
 * Exercises the utility layer: SerializationHelper and BinarySerializeDecorator round trips, the
 * serializable hashtables through XML, data-contract and binary cloning, stack-frame text, the
 * dictionary wrapper, SecureSerializer files with their tamper and type checks, the named
 * memory-mapped store, the zip store and temp-folder purging. Each test that touches disk works
 * under its own new folder in the temp path, and DataContractClone is shared with the other test
 * classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BoardCapsuleManager;
using BoardSharedStructures.Security;
using BoardUtilities;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class UtilitiesTests
    {
        /// <summary>
        /// Serializable so the binary paths accept it; public with public fields so the XML
        /// serializer can write it.
        /// </summary>
        [Serializable]
        public class Item
        {
            public string Name;
            public List<int> Values = new List<int>();
        }

        static string NewDir()
        {
            // A GUID folder per call keeps tests from sharing files.
            var dir = Path.Combine(Path.GetTempPath(), "UtilitiesTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SerializationHelperRoundTripsBinaryGzipAndXml()
        {
            var o = new Item { Name = "a", Values = { 1, 2 } };
            // Each helper pair must bring back the same data: string form, raw bytes, and XML
            // holding a Name element.
            Assert.Equal("a", ((Item)SerializationHelper.DeserializeFromString(SerializationHelper.SerializeToString(o))).Name);
            Assert.Equal(new[] { 1, 2 }, ((Item)SerializationHelper.DeserializeFromBytes(SerializationHelper.SerializeToBytes(o))).Values);
            Assert.Contains("<Name>a</Name>", SerializationHelper.SerializeToXmlString(o));

            var dir = NewDir();
            var bin = Path.Combine(dir, "a.bin");
            BinarySerializeDecorator.SaveToPath(bin, o);
            Assert.Equal("a", BinarySerializeDecorator.LoadFromPath<Item>(bin).Name);
            // Only the one .bin file matches the pattern.
            Assert.Equal(new List<string> { bin }, BinarySerializeDecorator.LoadFileList(dir, "*.bin"));
            var xml = Path.Combine(dir, "a.xml");
            SerializationHelper.SerializeToXmlFile<Item>(o, xml, true);
            Assert.Equal(new[] { 1, 2 }, SerializationHelper.DeserializeFromXmlFile<Item>(xml).Values);

            // A missing file surfaces as BoardServerException carrying the PathNotFound code.
            var ex = Assert.Throws<BoardServerException>(() => BinarySerializeDecorator.LoadFromPath<Item>(Path.Combine(dir, "missing.bin")));
            Assert.Equal((int)BoardErrorCodes.PathNotFound, ex.ErrorCode);
        }

        [Fact]
        public void HashtablesRoundTripAndConvert()
        {
            var doubles = new IntDoubleHashtable();
            doubles.Add(1, 1.5);
            doubles.Add(2, 2.5);
            var doublesBack = Cloner.XmlClone(doubles);
            Assert.Equal(2, doublesBack.Count);
            Assert.Equal(2.5, doublesBack[2]);

            // false makes keys case-insensitive, so "one" finds "One" after both the XML and the
            // data-contract clone.
            var generic = new GenericSerializableHashtable<string, int>(false);
            generic.Add("One", 1);
            foreach (var back in new[] { Cloner.XmlClone(generic), Cloner.DCSClone(generic) })
            {
                Assert.False(back.IsCaseSensitive);
                Assert.Equal(1, back["one"]);
            }
            var skus = new GenericSerializableHashtable<string, int>(true);
            skus.Add("SKU-7a", 1);
            skus.Add("SKU-7A", 2);
            // Keys differing only by case stay two entries, and the flag survives, through all
            // four cloning routes.
            foreach (var back in new[] { Cloner.XmlClone(skus), Cloner.DCSClone(skus), Cloner.Clone(skus), DataContractClone(skus) })
            {
                Assert.True(back.IsCaseSensitive);
                Assert.Equal(2, back.Count);
                Assert.Equal(2, back["SKU-7A"]);
            }
            var fast = new GenericSerializableHashtableFast<int, string>();
            fast.Add(7, "seven");
            Assert.Equal("seven", Cloner.XmlClone(fast)[7]);
            var fastNames = new GenericSerializableHashtableFast<string, int>(false);
            fastNames.Add("One", 1);
            // The fast table honours the same flag, also after cloning.
            Assert.True(fastNames.Contains("one"));
            foreach (var back in new[] { Cloner.XmlClone(fastNames), DataContractClone(fastNames) })
                Assert.True(back.Contains("one"));
            var fastSkus = new GenericSerializableHashtableFast<string, int>(true);
            fastSkus.Add("SKU-7a", 1);
            fastSkus.Add("SKU-7A", 2);
            // Both case variants survive the data-contract clone.
            Assert.Equal(2, DataContractClone(fastSkus).Count);

            var deepest = new DeepestEntityHashtable();
            var inner = new IntStringHashtable();
            inner.Add(3, "c");
            deepest.Add(5, inner);
            // Converting to the generic table and back keeps the nested entry 5, then 3, then "c".
            var roundTrip = DeepestEntityHashtable.FromGenericSerializableHashtable(deepest.ToGenericSerializableHashtable());
            Assert.Equal("c", roundTrip[5][3]);
        }

        internal static T DataContractClone<T>(T o)
        {
            // Serializes with the data-contract serializer, rewinds the stream and reads back a
            // new instance; the other test classes call it too.
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, o);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void StackFramesToStrListsTheInnermostFrames()
        {
            // Frames come one per CRLF line; with 2, the first is StackFramesToStr itself and the
            // second the test calling it.
            var lines = BoardDiagnostic.StackFramesToStr(2).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.Contains("BoardDiagnostic.StackFramesToStr(Int32)", lines[0]);
            Assert.Contains(nameof(StackFramesToStrListsTheInnermostFrames) + "()", lines[1]);
        }

        [Fact]
        public void ClonerCopiesObjectsDeeply()
        {
            var o = new Item { Name = "a", Values = { 1, 2 } };
            foreach (var c in new[] { Cloner.Clone(o), Cloner.XmlClone(o), Cloner.DCSClone(o) })
            {
                // Each clone gets its own list, not a shared reference.
                Assert.NotSame(o.Values, c.Values);
                Assert.Equal("a", c.Name);
                Assert.Equal(new[] { 1, 2 }, c.Values);
            }
        }

        [Fact]
        public void DictionaryWrapperKeepsFirstOrReplacesAndThrowsWhenEmpty()
        {
            var d = new GenericDictionaryWrapper<string, int>();
            d.PutIfAbsent("a", 1);
            // PutIfAbsent keeps the first value.
            d.PutIfAbsent("a", 2);
            Assert.Equal(1, d["a"]);
            d.AddOrReplace("a", 3);
            Assert.Equal(3, d.Get("a"));
            // A missing key reads as 0, the value type's default, rather than throwing.
            Assert.Equal(0, d["missing"]);
            Assert.Equal("a", d.GetFirstKey());
            d.Remove("a");
            Assert.Equal(0, d.Count);
            // Asking an empty wrapper for its first key throws.
            Assert.Throws<KeyNotFoundException>(() => d.GetFirstKey());
        }

        [Fact]
        public void SecureFileRoundTrips()
        {
            var file = Path.Combine(NewDir(), "settings.dat");
            SecureSerializer.WriteSecureFile(new List<string> { "x", "y" }, file);
            // Writing also produces a companion file named with a trailing 2.
            Assert.True(File.Exists(file + "2"));
            Assert.Equal(new[] { "x", "y" }, SecureSerializer.ReadSecureFile<List<string>>(file));
            // the folder profiles, as FolderProfileManager stores them
            var profiles = new GenericSerializableHashtableFast<string, FolderProfile>();
            profiles.Add("Sales", new FolderProfile { Name = "Sales", Rules = new System.Collections.ObjectModel.ObservableCollection<FolderProfileRule> { new FolderProfileRule { Folder = "Budget" } } });
            SecureSerializer.WriteSecureFile(profiles, file);
            // The table's entries are read through its data member.
            Assert.Equal("Budget", SecureSerializer.ReadSecureFile<GenericSerializableHashtableFast<string, FolderProfile>>(file).data["Sales"].Rules[0].Folder);
        }

        [Fact]
        public void MemoryMappedFileKeepsTheStoredValueWhenANewOneDoesNotFit()
        {
            var name = "tests" + Guid.NewGuid().ToString("N");
            BoardMemoryMappedFile.SetValueToMMF("k", "small", name);
            // A 5000-character value does not fit; the write throws and the earlier value stays.
            Assert.ThrowsAny<NotSupportedException>(() => BoardMemoryMappedFile.SetValueToMMF("k", new string('x', 5000), name));
            Assert.Equal("small", BoardMemoryMappedFile.GetValueFromMMF("k", name));
            BoardMemoryMappedFile.SetValueToMMF("k", new DirectoryInfo(Path.GetTempPath()), name);
            // A DirectoryInfo is stored without error but reads back as null.
            Assert.Null(BoardMemoryMappedFile.GetValueFromMMF("k", name));
        }

        [Fact]
        public void SecureFileRejectsTamperingAndWrongType()
        {
            var file = Path.Combine(NewDir(), "settings.dat");
            SecureSerializer.WriteSecureFile(new List<string> { "x" }, file);
            // Reading the stored list as a Hashtable fails.
            Assert.Throws<Exception>(() => SecureSerializer.ReadSecureFile<Hashtable>(file));
            // a file holding other than plain data is not built
            SecureSerializer.WriteSecureFile(new DirectoryInfo(Path.GetTempPath()), file + "x");
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SecureSerializer.ReadSecureFile<DirectoryInfo>(file + "x"));
            foreach (var f in new[] { file, file + "2" })
            {
                var bytes = File.ReadAllBytes(f);
                // Flipping the last byte of both the file and its companion makes the read fail
                // with a message mentioning tampering.
                bytes[bytes.Length - 1] ^= 0xFF;
                File.WriteAllBytes(f, bytes);
            }
            var ex = Assert.Throws<Exception>(() => SecureSerializer.ReadSecureFile<List<string>>(file));
            Assert.Contains("tampered", ex.Message);
        }

        [Fact]
        public void ZipperStoresReadsAndDeletesEntries()
        {
            var zip = Path.Combine(NewDir(), "store.zip");
            Zipper.WriteInZip(new MemoryStream(Encoding.UTF8.GetBytes("hello")), zip, @"folder\a.txt");
            Zipper.WriteInZip(new MemoryStream(Encoding.UTF8.GetBytes("world")), zip, "b.txt");

            // Entry names come back as written, backslash included, in insertion order.
            Assert.Equal(new[] { @"folder\a.txt", "b.txt" }, Zipper.ViewZipFiles(zip));
            // The check also matches the entry when given with forward slashes and a leading
            // slash.
            Assert.True(Zipper.FileExistsInZip(zip, "/folder/a.txt", true));
            Assert.Equal("hello", new StreamReader(Zipper.ReadFromZip(zip, @"folder\a.txt")).ReadToEnd());
            Assert.NotEqual(string.Empty, Zipper.ModifiedDate(zip, "b.txt"));
            using (var z = Ionic.Zip.ZipFile.Read(zip))
                Assert.True(z["b.txt"].UsesEncryption);

            Zipper.DeleteInZip(zip, "b.txt");
            Assert.Equal(new[] { @"folder\a.txt" }, Zipper.ViewZipFiles(zip));
            // After deletion, reading the entry throws EntryNotFoundException.
            Assert.Throws<EntryNotFoundException>(() => Zipper.ReadFromZip(zip, "b.txt"));
        }

        [Fact]
        public void PurgeRemovesOldFilesAndHttpFilesWithoutDash()
        {
            var dir = NewDir();
            var plain = Path.Combine(dir, "image.png");
            var dashed = Path.Combine(dir, "keep-me.png");
            File.WriteAllText(plain, "");
            File.WriteAllText(dashed, "");

            TempDirectoryUtilites.PurgeDirectory(dir, 1);
            // With 1, freshly written files are kept.
            Assert.True(File.Exists(plain) && File.Exists(dashed));
            // The HTTP purge deletes the file without a dash and keeps the dashed one.
            TempDirectoryUtilites.PurgeHTTPFiles(dir);
            Assert.False(File.Exists(plain));
            Assert.True(File.Exists(dashed));
            // With 0 the remaining file is removed too.
            TempDirectoryUtilites.PurgeDirectory(dir, 0);
            Assert.False(File.Exists(dashed));
        }
    }
}
