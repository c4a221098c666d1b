/*
 * Converts objects to and from several stored forms: BinaryFormatter bytes (optionally
 * gzip-compressed or Base64 text), XmlSerializer XML, XAML text, PNG images and raw media files.
 * Each Serialize method pairs with a Deserialize method that expects exactly its output, so the
 * options chosen on both sides must match (compression, binder, encoding). Stream-returning
 * serializers leave the position at the end of the written data. The matching readers rewind
 * seekable streams to 0 before parsing, so a stream can be handed straight from one to the other.
 * The procedure-context methods also keep a serializable copy of the filter pages in step with the
 * live one.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;
using BoardCapsuleManager;
using BoardSharedStructures;
using Ionic.Zlib;

namespace BoardUtilities
{
	public static class SerializationHelper
	{
		#region Methods

		/// <summary>
		/// Returns Base64 text of the BinaryFormatter output; TypesAlways records type info for
		/// every member. A SerializationException is rethrown as a recoverable
		/// BoardServerException.
		/// </summary>
		public static string SerializeToString(object property, SerializationBinder binder = null)
		{
			if (property == null)
				return null;
			
			var serializedFile = new MemoryStream();
			var bf = new BinaryFormatter
						{
							TypeFormat = FormatterTypeStyle.TypesAlways
						};
			if (binder != null)
				bf.Binder = binder;
			try
			{
				bf.Serialize(serializedFile, property);
				serializedFile.Seek(0, SeekOrigin.Begin);
				if (serializedFile.CanSeek)
					serializedFile.Position = 0;
				// MemoryStream.ToArray still returns the buffer after Close, which is why the
				// Base64 conversion below works.
				serializedFile.Close();
			}
			catch (SerializationException)
			{
				serializedFile.Close();
				throw new BoardServerException(Globalization.Localize.Me("Cannot serialize to string"), ExceptionTypeEnum.Recoverable);

			}
			var serialized = Convert.ToBase64String(serializedFile.ToArray());
			return serialized;
		}

		/// <summary>
		/// Reverses SerializeToString; pass the same binder used there. Null input gives null. Only
		/// a SerializationException closes the stream before propagating; bad Base64 throws
		/// FormatException from Convert.
		/// </summary>
		public static object DeserializeFromString(string objectSerialized, SerializationBinder binder = null)
		{
			if (objectSerialized == null)
				return null;
			MemoryStream stream = null;
			var bf = new BinaryFormatter
						{
							TypeFormat = FormatterTypeStyle.TypesAlways
						};

			if (binder != null)
				bf.Binder = binder;
			object ret;
			try
			{
				stream = new MemoryStream(Convert.FromBase64String(objectSerialized));
				if (stream.CanSeek)
					stream.Position = 0;
				ret = bf.Deserialize(stream);
				stream.Close();
				return ret;
			}
			catch (SerializationException )
			{
				if (stream != null) stream.Close();
				throw;
			}
		}

		/// <summary>
		/// Defaults to decompress = true, matching the compressed default of
		/// SerializeToBytes(object).
		/// </summary>
		public static object DeserializeFromBytes(byte[] b)
		{
			return DeserializeFromBytes(b, true);
		}

		/// <summary>
		/// Null or empty input gives null rather than an exception. With decompress set, the bytes
		/// must be gzip data as written by SerializeToBytes with compress = true; otherwise they
		/// are read as raw formatter output.
		/// </summary>
		public static object DeserializeFromBytes(byte[] b, bool decompress, SerializationBinder binder = null)
		{
			if (b == null || b.Length == 0)
				return null;

			if (decompress)
			{
				using (var ms = new MemoryStream(b))
				{
					using (var ms2 = new MemoryStream())
					{
						using (var unzipStream = new GZipStream(ms, CompressionMode.Decompress))
						{
							var buffer = new byte[128 * 1024]; // 128k buffer
							int limit;
							// Read returns 0 only at the end of the decompressed data; each chunk
							// of up to 128 KB is appended to ms2.
							while ((limit = unzipStream.Read(buffer, 0, buffer.Length)) != 0)
								ms2.Write(buffer, 0, limit);
						}
						b = ms2.ToArray();
					}
				}
			}

			using (var ms = new MemoryStream(b))
			{
				var formatter = new BinaryFormatter();
				if (binder != null)
					formatter.Binder = binder;
				var t = formatter.Deserialize(ms);
				return t;
			}
		}

		/// <summary>
		/// Compresses by default; read the result with DeserializeFromBytes(byte[]), whose default
		/// decompresses.
		/// </summary>
		public static byte[] SerializeToBytes(object o)
		{
			return SerializeToBytes(o, true);
		}

		public static byte[] SerializeToBytes(object o, bool compress)
		{
			if (o == null)
				return null;
			byte[] b;
			using (var ms = new MemoryStream())
			{
				var formatter = new BinaryFormatter();
				formatter.Serialize(ms, o);
				b = ms.ToArray();
			}

			if (compress)
			{
				using (var ms = new MemoryStream())
				{
					// leaveOpen = true keeps ms usable after the gzip stream is disposed. The
					// dispose at the end of the using writes the final compressed block, so
					// ms.ToArray must come after it.
					using (var gzipStream = new GZipStream(ms, CompressionMode.Compress, true))
						gzipStream.Write(b, 0, b.Length);
					b = ms.ToArray();
				}
			}

			return b;
		}

		/// <summary>
		/// Encodes the image as a single-frame PNG. Any format other than Rgb24 (for example
		/// Bgra32) is converted first, so alpha is dropped.
		/// </summary>
		public static byte[] SerializeImageToBytes(BitmapImage i)
		{
			if (i == null)
				return null;

			var ms = new MemoryStream();
			var pbe = new PngBitmapEncoder();
			if (i.Format != PixelFormats.Rgb24)
			{
				var format = new FormatConvertedBitmap();
				format.BeginInit();
				format.Source = i;
				format.DestinationFormat = PixelFormats.Rgb24;
				format.EndInit();
				pbe.Frames.Add(BitmapFrame.Create(format));
			}
			else
			{
				pbe.Frames.Add(BitmapFrame.Create(i));
			}
			pbe.Save(ms);
			ms.Flush();
			return ms.ToArray();
		}

		/// <summary>
		/// A positive maxHeight makes WPF decode at that pixel height, truncated to int (120.7
		/// becomes 120). Zero or negative decodes at full size. The MemoryStream is handed to the
		/// image as its source and not disposed here.
		/// </summary>
		public static BitmapImage DeserializeFromBytesToImage(byte[] i, double maxHeight)
		{
			if (i == null)
				return null;

			var ms = new MemoryStream(i);
			var bi = new BitmapImage();
			bi.BeginInit();
			bi.StreamSource = ms;
			if (maxHeight > 0)
				bi.DecodePixelHeight = (int)maxHeight;
			bi.EndInit();
			return bi;
		}

		public static BitmapImage DeserializeFromBytesToImage(byte[] i)
		{
			return DeserializeFromBytesToImage(i, -1);
		}

		/// <summary>
		/// Returned stream is positioned at its end; DeserializeCapsuleFromStream rewinds it before
		/// reading. The serializer uses the runtime type, so a derived capsule is written with its
		/// own element layout.
		/// </summary>
		public static Stream SerializeCapsuleToStream(Capsule cps)
		{
			var stream = new MemoryStream();
			var serializer = new XmlSerializer(cps.GetType());
			serializer.Serialize(stream, cps);
			stream.Flush();
			return stream;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public static Capsule DeserializeCapsuleFromStream(Stream stream)
		{
			// Tries the plain Capsule layout first and, on any failure, rewinds and retries as
			// BlackBoardCapsule. If the fallback also throws, the outer handler closes the stream
			// and rethrows. The stream is closed on every path.
			try
			{
				Capsule cps;
				try
				{
					if (stream.CanSeek)
						stream.Position = 0;
					XmlSerializer serializer = new XmlSerializer(typeof(Capsule));
					cps = (Capsule)serializer.Deserialize(stream);
					stream.Flush();
					stream.Close();
				}
				catch
				{
					if (stream.CanSeek)
						stream.Position = 0;
					XmlSerializer serializer = new XmlSerializer(typeof(BlackBoardCapsule));
					cps = (BlackBoardCapsule)serializer.Deserialize(stream);
					stream.Flush();
					stream.Close();
				}
				return cps;
			}
			catch (Exception e)
			{
				stream.Flush();
				stream.Close();
				throw e;
			}
			
		}

		/// <summary>
		/// Writes the tile properties as XAML; the stream is left at its end for the caller.
		/// </summary>
		public static Stream SerializeCapsuleTilePropertiesToStream(CapsuleTileProperties tileProperties)
		{
			var stream = new MemoryStream();
			XamlWriter.Save(tileProperties, stream);
			stream.Flush();
			return stream;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public static CapsuleTileProperties DeserializeCapsuleTilePropertiesFromStream(Stream stream)
		{
			CapsuleTileProperties tileProperties;
			try
			{
				if (stream.CanSeek)
					stream.Position = 0;
				tileProperties = (CapsuleTileProperties)XamlReader.Load(stream);
				stream.Flush();
				stream.Close();
			}
			catch(Exception)
			{
				return null;
			}

			return tileProperties;
		}

		/// <summary>
		/// Null reference values give null. The XML comes back indented and with an XML
		/// declaration.
		/// </summary>
		public static string SerializeToXmlString<T>(T value)
		{
			if (value == null)
				return null;
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			XmlWriterSettings settings = new XmlWriterSettings
											{
												Encoding = new UnicodeEncoding(false, false),
												Indent = true,
												OmitXmlDeclaration = false
											};

			using (StringWriter textWriter = new StringWriter())
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
				{
					serializer.Serialize(xmlWriter, value);
				}
				return textWriter.ToString();
			}
		}

		/// <summary>
		/// XamlWriterMode.Expression writes bindings and other expressions as expressions rather
		/// than their current values. Failures are wrapped in a recoverable BoardClientException.
		/// </summary>
		public static Stream SerializeScreenToStream(Screen scr)
		{
			var encoding = new UnicodeEncoding();
			var stream = new MemoryStream();
			var xmlWriter = new XmlTextWriter(stream, encoding)
							{
								Formatting = Formatting.Indented
							};
			var writer = new XamlDesignerSerializationManager(xmlWriter)
							{
								XamlWriterMode = XamlWriterMode.Expression
							};
			try
			{
				XamlWriter.Save(scr, writer);
				stream.Flush();
			}
			catch(Exception ex)
			{
				throw new BoardClientException(Globalization.Localize.Me("Unable to serialize the screen to a stream."), ex, ExceptionTypeEnum.Recoverable);
			}

			return stream;
		}

		/// <summary>
		/// Result is null if the XAML root is not a MailboxHashtable, because of the as-cast.
		/// </summary>
		public static MailboxHashtable DeserializeMailboxFromStream(Stream stream)
		{
			if (stream.CanSeek)
				stream.Position = 0;
			var p = XamlReader.Load(stream) as MailboxHashtable;
			return p;
		}

		/// <summary>
		/// On a save error this shows a message box and still returns the stream, which may hold
		/// partial output. The same applies to the document, procedure and procedure-context
		/// writers below.
		/// </summary>
		public static Stream SerializeMailboxToStream(MailboxHashtable mailbox)
		{
			var encoding = new UnicodeEncoding();
			var stream = new MemoryStream();
			var xmlWriter = new XmlTextWriter(stream, encoding)
								{
									Formatting = Formatting.Indented
								};
			var writer = new XamlDesignerSerializationManager(xmlWriter)
							{
								XamlWriterMode = XamlWriterMode.Expression
							};
			try
			{
				XamlWriter.Save(mailbox, writer);
				stream.Flush();
			}
			catch (Exception)
			{
				BoardMessageBox.Show("Unable to serialize the mailbox to a stream.");
			}

			return stream;
		}

		public static FlowDocument DeserializeFlowDocumentFromStream(Stream stream)
		{
			if (stream.CanSeek)
				stream.Position = 0;
			var document = XamlReader.Load(stream) as FlowDocument;
			return document;
		}

		/// <summary>
		/// Extension method, so it can be called as document.SerializeToStream(). Output is UTF-16
		/// XAML, readable by DeserializeFlowDocumentFromStream.
		/// </summary>
		public static Stream SerializeToStream(this FlowDocument document)
		{
			var encoding = new UnicodeEncoding();
			var stream = new MemoryStream();
			var xmlWriter = new XmlTextWriter(stream, encoding)
								{
									Formatting = Formatting.Indented
								};
			var writer = new XamlDesignerSerializationManager(xmlWriter)
							{
								XamlWriterMode = XamlWriterMode.Expression
							};
			try
			{
				XamlWriter.Save(document, writer);
				stream.Flush();
			}
			catch (Exception)
			{
				BoardMessageBox.Show("Unable to serialize the document to a stream.");
			}

			return stream;
		}

		public static Stream SerializeProcedureToStream(Procedures.Procedure procedure)
		{
			var encoding = new UnicodeEncoding();
			var stream = new MemoryStream();
			var xmlWriter = new XmlTextWriter(stream, encoding)
			{
				Formatting = Formatting.Indented
			};
			var writer = new XamlDesignerSerializationManager(xmlWriter)
			{
				XamlWriterMode = XamlWriterMode.Expression
			};
			try
			{
				XamlWriter.Save(procedure, writer);
				stream.Flush();
			}
			catch (Exception)
			{
				BoardMessageBox.Show("Unable to serialize the procedure to a stream.");
			}

			return stream;
		}

		public static Procedures.Procedure DeserializeProcedureFromStream(Stream stream)
		{
			if (stream.CanSeek)
				stream.Position = 0;

			var procedure = XamlReader.Load(stream) as Procedures.Procedure;
			return procedure;
		}

		/// <summary>
		/// Null gives an empty string, not null, unlike most serializers here.
		/// </summary>
		public static string SerializeProcedureToString(Procedures.Procedure procedure)
		{
			if (procedure == null)
				return string.Empty;
			var procedureString = XamlWriter.Save(procedure);
			return procedureString;
		}

		/// <summary>
		/// The XmlTextReader wrapper lets XmlResolver be cleared so external entities are not
		/// resolved while loading. The cast throws if the root is not a Procedure.
		/// </summary>
		public static Procedures.Procedure DeserializeProcedureFromString(string text)
		{
			StringReader stringReader = new StringReader(text);
			XmlTextReader xmlReader = new XmlTextReader(stringReader);
			xmlReader.XmlResolver = null;
			var procedure = (Procedures.Procedure)XamlReader.Load(xmlReader);
			return procedure;
		}

		/// <summary>
		/// Filters.Pages is not restored directly from XAML; it is rebuilt from SerializedPages,
		/// which the context serializers fill just before saving.
		/// </summary>
		public static Procedures.ProcedureContext DeserializeProcedureContextFromStream(Stream stream)
		{
			if (stream.CanSeek)
				stream.Position = 0;
			var procedure = XamlReader.Load(stream) as Procedures.ProcedureContext;

			if (procedure != null)
				procedure.Filters.Pages = Procedures.SerializableClientFilters.FromSelectHashtable(procedure.SerializedPages);
			return procedure;
		}

		public static Procedures.ProcedureContext DeserializeProcedureContextFromString(string text)
		{
			StringReader stringReader = new StringReader(text);
			XmlTextReader xmlReader = new XmlTextReader(stringReader);
			xmlReader.XmlResolver = null;
			var procedure = (Procedures.ProcedureContext)XamlReader.Load(xmlReader);
			if (procedure != null)
				procedure.Filters.Pages = Procedures.SerializableClientFilters.FromSelectHashtable(procedure.SerializedPages);
			return procedure;
		}

		/// <summary>
		/// Mutates the passed context by refreshing SerializedPages from Filters.Pages, so the
		/// saved XAML carries the current pages.
		/// </summary>
		public static string SerializeProcedureContextToString(Procedures.ProcedureContext procedureContext)
		{
			if (procedureContext == null)
				return string.Empty;
			procedureContext.SerializedPages = Procedures.SerializableClientFilters.FromGenericHashtable(procedureContext.Filters.Pages);
			var procedureString = XamlWriter.Save(procedureContext);
			return procedureString;
		}

		public static Stream SerializeProcedureContextToStream(Procedures.ProcedureContext procedureContext)
		{
			var encoding = new UnicodeEncoding();
			var stream = new MemoryStream();
			var xmlWriter = new XmlTextWriter(stream, encoding)
			{
				Formatting = Formatting.Indented
			};
			var writer = new XamlDesignerSerializationManager(xmlWriter)
			{
				XamlWriterMode = XamlWriterMode.Expression
			};
			try
			{
				procedureContext.SerializedPages = Procedures.SerializableClientFilters.FromGenericHashtable(procedureContext.Filters.Pages);
				
				
				XamlWriter.Save(procedureContext, writer);
				stream.Flush();
			}
			catch (Exception )
			{
				BoardMessageBox.Show("Unable to serialize the procedure to a stream.");
			}

			return stream;
		}

		/// <summary>
		/// Opens the file read-only and returns the open FileStream; the caller owns and must
		/// dispose it.
		/// </summary>
		public static Stream SerializeMediaFileToStream(string fileName)
		{
			var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			return stream;
		}

		public static void DeserializeMediaFileFromStream(Stream fromStream, Guid guid)
		{
			DeserializeMediaFileFromStream(fromStream, guid, BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY);
		}

		/// <summary>
		/// Copies from the stream's current position, not from 0, into destinationTempFolder/guid.
		/// An existing file of that name is overwritten. Other readers may open it during the copy
		/// (FileShare.Read).
		/// </summary>
		public static void DeserializeMediaFileFromStream(Stream fromStream, Guid guid, string destinationTempFolder)
		{
			var toFileName = Path.Combine(destinationTempFolder, guid.ToString());
			const int BUFFER_SIZE = 32768;
			using (var toStream = new FileStream(toFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				var buffer = new byte[BUFFER_SIZE];
				int size;
				while ((size = fromStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					toStream.Write(buffer, 0, size);
				}
				toStream.Close();
			}
		}

		/// <summary>
		/// Defaults to UTF-8.
		/// </summary>
		public static Stream FromStringToStream(string text)
		{
			return FromStringToStream(text, false);
		}

		/// <summary>
		/// StreamWriter writes the encoding preamble (BOM) first, so FromStreamToString can detect
		/// UTF-8 or UTF-16. The writer is flushed but not disposed, because disposing it would
		/// close the returned stream. text.Length is only the initial capacity; the stream grows as
		/// needed.
		/// </summary>
		public static Stream FromStringToStream(string text, bool unicode)
		{
			Encoding enc = unicode ? Encoding.Unicode : Encoding.UTF8;
			Stream stream = new MemoryStream(text.Length);
			StreamWriter writer = new StreamWriter(stream, enc);
			writer.Write(text);
			writer.Flush();
			if(stream.CanSeek)
			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// Closing the reader also closes st, so the stream cannot be reused after this call.
		/// </summary>
		public static string FromStreamToString(Stream st)
		{
			if (st.CanSeek)
				st.Position = 0;
			StreamReader reader = new StreamReader(st);
			string s = reader.ReadToEnd();
			reader.Close();
			return s;
		}

		/// <summary>
		/// Records the source path on the loaded screen in FileName.
		/// </summary>
		public static Screen DeserializeScreenFromDisk(string path)
		{
			using (var f = File.OpenText(path))
			{
				XmlTextReader reader = new XmlTextReader(f);
				reader.XmlResolver = null;
				var screen = XamlReader.Load(reader) as Screen;
				screen.FileName = path;
				return screen;
			}
		}

		public static Screen DeserializeScreenFromStream(Stream stream)
		{
			if (stream.CanSeek)
				stream.Position = 0;
			var p = XamlReader.Load(stream) as Screen;
			return p;
		}

		public static Screen DeserializeScreenFromString(string screen)
		{
			StringReader stringReader = new StringReader(screen);
			XmlTextReader xmlReader = new XmlTextReader(stringReader);
			xmlReader.XmlResolver = null;
			var p = XamlReader.Load(xmlReader) as Screen;
			return p;
		}

		/// <summary>
		/// Existing files are deleted and recreated; unlike SerializeToBytes, the output is
		/// uncompressed, so read it back with DeserializeFromBinaryFile only.
		/// </summary>
		public static void SerializeToBinaryFile(Object obj, string filePath)
		{
			if(File.Exists(filePath)) File.Delete(filePath);
			using (var fileStream = new FileStream(filePath, FileMode.Create))
			{
				var binaryFormatter = new BinaryFormatter();
				binaryFormatter.Serialize(fileStream, obj);
				fileStream.Flush();
			}

		}

		public static Object DeserializeFromBinaryFile(string filePath)
		{
			using (var fileStream = new FileInfo(filePath).OpenRead())
			{
				var binaryFormatter = new BinaryFormatter();
				return binaryFormatter.Deserialize(fileStream);
			}
		}

		/// <summary>
		/// The serializer is built for ObjectType, not obj's runtime type, so obj must be an
		/// ObjectType instance. With excludeNamespaces, the single empty prefix mapping stops the
		/// xsi/xsd namespace declarations from being written on the root.
		/// </summary>
		public static void SerializeToXmlFile<ObjectType>(Object obj, string filePath, bool excludeNamespaces)
		{
			
			using (var fileStream = new FileStream(filePath, FileMode.Create))
			{
				var serializer = new XmlSerializer(typeof(ObjectType));
				if (excludeNamespaces)
				{
					var names = new XmlSerializerNamespaces();
					names.Add(String.Empty, String.Empty);
					serializer.Serialize(fileStream, obj, names);
				}
				else
				{
					serializer.Serialize(fileStream, obj);
				}
			}

		}

		public static void SerializeToXmlFile<ObjectType>(Object obj, string filePath)
		{
			SerializeToXmlFile<ObjectType>(obj, filePath, false);
		}

		/// <summary>
		/// The file must hold XML whose root matches ObjectType, as written by SerializeToXmlFile
		/// with the same type argument.
		/// </summary>
		public static ObjectType DeserializeFromXmlFile<ObjectType>(string filePath)
		{
			using (var fileStream = new FileInfo(filePath).OpenRead())
			{
				var serializer = new XmlSerializer(typeof(ObjectType));
				return (ObjectType)serializer.Deserialize(fileStream);
			}
		}

		#endregion
	}
}
