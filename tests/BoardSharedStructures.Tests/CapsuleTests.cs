/*
 * Each test gets a fresh temporary capsule folder, built by the constructor and deleted by
 * Dispose. The tests check the trees that the tree builders and SelectableDirectory make from that
 * folder, and how security profiles and folder rights filter them. They also check that Beam
 * models, cart items, capsule user properties and screen tile configurations save and load.
 * Expected paths are relative to the root unless a builder is asked for full paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BoardCapsuleManager;
using BoardSharedStructures.Security;
using BoardUtilities;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class CapsuleTests : IDisposable
    {
        // The trees give paths relative to the root by cutting its full name, trailing separator included.
        readonly string _root = Path.Combine(Path.GetTempPath(), "capsules-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public CapsuleTests()
        {
            // The tree holds two top-level folders with capsules, a nested folder, a PinBoard
            // folder, a root-level Main.cpsx and a .txt file that is not a capsule. The files are
            // empty because the tests only look at their names and extensions.
            foreach (var d in new[] { "Sales", "budget", "budget/Plans", "PinBoard" })
                Directory.CreateDirectory(_root + d);
            foreach (var f in new[] { "Main.cpsx", "Sales/b.bcps", "Sales/A.cpsx", "Sales/notes.txt", "budget/Plans/P.cpsx", "PinBoard/pin.cpsx" })
                File.WriteAllText(_root + f, "");
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes every file the tests write under the
            // root, including the saved Beam, binary and XML files.
            Directory.Delete(_root, true);
        }

        static string[] Names(IEnumerable<ISelectableDirectory> items)
        {
            return items.Select(i => i.Name).ToArray();
        }

        [Fact]
        public void CapsuleFolderTreesListFoldersAndCapsules()
        {
            var root = new DirectoryInfo(_root);

            var full = FullTreeBuilder.BuildTree(root);
            // PinBoard is left out of the tree. The expected order puts budget before Sales, which
            // ordinal order would reverse, so the names are sorted without regard to case.
            Assert.Equal(new[] { "budget", "Sales" }, Names(full.SubDirs));
            // GetFolders also returns nested folders, as paths relative to the root, such as
            // budget/Plans.
            Assert.Equal(new[] { "budget", "budget/Plans", "Sales" }, full.GetFolders());

            // With a null profile the root is not selectable. GetFiles lists the .cpsx and .bcps
            // capsules below the root, but not Main.cpsx at the root, notes.txt, or anything under
            // PinBoard.
            var tree = SecurityProfileBasedTreeBuilder.BuildTree(root, false, null);
            Assert.False(tree.IsSelectable);
            Assert.Equal(new[] { "budget/Plans/P.cpsx", "Sales/A.cpsx", "Sales/b.bcps" }, tree.GetFiles());
            // DeleteBoardCapsules gives a tree without the .bcps file, so only the two .cpsx
            // capsules remain.
            Assert.Equal(new[] { "budget/Plans/P.cpsx", "Sales/A.cpsx" }, tree.DeleteBoardCapsules().GetFiles());

            // Only Sales is expected in the result: PinBoard is dropped even though it has a write
            // right, and budget has no entry at all.
            var rights = new SortedDictionary<string, TSECURITYACCESS> { { "PinBoard", TSECURITYACCESS.ALLOW_WRITE }, { "Sales", TSECURITYACCESS.ALLOW_READ } };
            var byFolder = FolderProfileBasedTreeBuilder.BuildTree(root, rights);
            Assert.Equal(new[] { "Sales" }, Names(byFolder.SubDirs));
            Assert.Equal(new[] { "Sales/A.cpsx", "Sales/b.bcps" }, byFolder.GetFiles());

            // At root level, folders are listed before the capsule file Main.cpsx, and PinBoard is
            // again left out.
            Assert.Equal(new[] { "budget", "Sales", "Main.cpsx" }, Names(new SelectableDirectory(_root).SubDirectories));
            // The expected drive name fits a host whose file system root is /.
            Assert.Contains(new LocalDrives().Drives, d => d.IsDrive && d.Name == "Local Disk (/)");
        }

        [Fact]
        public void SecurityProfileKeepsOnlyTheFoldersItAllows()
        {
            var root = new DirectoryInfo(_root);
            // The listed name is lowercase while the folder is Sales, so matching against the
            // listed folders has to ignore case.
            var listed = new BoardSecurityProfile
            {
                AllowCapsulesMainFolder = true,
                AllowCapsulesFolders = CapsulesAccessMode.AllowAccessToListedSubFolders,
                CapsulesFolders = new List<string> { "sales" }
            };
            var allowed = SecurityProfileBasedTreeBuilder.BuildTree(root, false, listed);
            // AllowCapsulesMainFolder adds the root capsule Main.cpsx and makes the root
            // selectable.
            Assert.Equal(new[] { "Sales", "Main.cpsx" }, Names(allowed.SubDirs));
            Assert.True(allowed.IsSelectable);

            listed.AllowCapsulesMainFolder = false;
            listed.AllowCapsulesFolders = CapsulesAccessMode.DenyAccessToListedSubFolders;
            // In deny mode the listed Sales folder is removed and budget is kept. Turning the main
            // folder off removes Main.cpsx and makes the root unselectable.
            var denied = SecurityProfileBasedTreeBuilder.BuildTree(root, false, listed);
            Assert.Equal(new[] { "budget/Plans/P.cpsx" }, denied.GetFiles());
            Assert.False(denied.IsSelectable);
            // Passing true as the second argument turns the relative file paths into full paths
            // under the root.
            Assert.Equal(new[] { _root + "budget/Plans/P.cpsx" }, SecurityProfileBasedTreeBuilder.BuildTree(root, true, listed).GetFiles());
        }

        [Fact]
        public void BeamModelsCartAndCapsuleUserPropertiesAreSavedAndLoaded()
        {
            // Create supplies defaults that the loaded copy must keep, such as a Confidence of 95
            // that the test never sets. TargetCubeIdx is the one value changed, to show that an
            // edited value survives the round trip.
            var scenario = BeamScenarioModel.Create();
            scenario.TargetCubeIdx = 4;
            scenario.SaveToFile(_root + scenario.Name + ".beam");
            var clustering = BeamClusteringModel.Create();
            clustering.SaveToFile(_root + clustering.Name + ".clst");

            // Both files sit in the same folder, yet each LoadBeams returns just its own kind of
            // model, one scenario and one clustering.
            var scenarios = BeamScenarioModel.LoadBeams(_root);
            Assert.Equal(scenario.Name, Assert.Single(scenarios).Name);
            Assert.Equal(95, scenarios[0].Confidence);
            Assert.Equal(4, scenarios[0].TargetCubeIdx);
            var clusters = BeamClusteringModel.LoadBeams(_root);
            Assert.Equal("#", Assert.Single(clusters).GroupName);
            Assert.Equal(clustering.Name, clusters[0].DisplayName);

            var cart = new Collection<CartItemModel> { new CartItemModel { Name = "Room", IsRoom = true } };
            // When no item of that name exists, getNewItem creates a container named after the
            // second argument and returns the ID of the child it adds. The new Sales container is
            // placed before Room.
            var first = CartItemModel.getNewItem(cart, "Sales", "Revenue by month");
            var second = CartItemModel.getNewItem(cart, "Sales", "Margin");
            Assert.Equal(new[] { "Sales", "Room" }, cart.Select(c => c.Name));
            Assert.True(cart[0].IsContainer);
            Assert.Equal(new[] { first, second }, cart[0].Children.Select(c => c.ID));
            // Sale is not matched to the Sales container: Sales still holds only its first two
            // children.
            CartItemModel.getNewItem(cart, "Sale", "Units");
            Assert.Equal(new[] { first, second }, cart.Single(c => c.Name == "Sales").Children.Select(c => c.ID));

            // The key is a backslash path, and the binary round trip must return it unchanged for
            // the lookups below.
            var properties = new Dictionary<string, CapsuleUserPropertiesShared> { { @"Sales\A.cpsx", new CapsuleUserPropertiesShared { IsPinned = true, Rating = 4 } } };
            SerializationHelper.SerializeToBinaryFile(properties, _root + "A");
            var loaded = (IDictionary<string, CapsuleUserPropertiesShared>)SerializationHelper.DeserializeFromBinaryFile(_root + "A");
            Assert.True(loaded[@"Sales\A.cpsx"].IsPinned);
            Assert.Equal(4, loaded[@"Sales\A.cpsx"].Rating);
        }

        [Fact]
        public void ScreenTilesOfTwoScreensRoundTripThroughXml()
        {
            var tiles = new ScreenTilesConfiguration();
            // Two configurations keyed by new Guids check that each key and its layout come back
            // in the same order after the XML round trip.
            tiles.Configurations.Add(Guid.NewGuid(), new ScreenTileConfiguration { SerializedLayout = "<Tiles>Sales</Tiles>" });
            tiles.Configurations.Add(Guid.NewGuid(), new ScreenTileConfiguration { SerializedLayout = "<Tiles>Margin</Tiles>" });
            SerializationHelper.SerializeToXmlFile<ScreenTilesConfiguration>(tiles, _root + "tiles.xml");
            var back = SerializationHelper.DeserializeFromXmlFile<ScreenTilesConfiguration>(_root + "tiles.xml");
            Assert.True(back.HasConfigurations);
            Assert.Equal(tiles.Configurations.data.Select(t => t.Key + t.Value.SerializedLayout), back.Configurations.data.Select(t => t.Key + t.Value.SerializedLayout));
        }
    }
}
