/*
 * WCF message contracts for file transfers and file requests. Each streamed-response class sends
 * its Stream as the single body member and puts its metadata in headers. Dispose releases that
 * stream and nulls it. CopyStream routes through StreamedResponseUtils.WrapMe to replace the
 * stream with an in-memory copy. Request classes derive from EncodedCredentials, and the ones that
 * embed a ClientRequest override SetCredentials to push the credentials into it as well.
 * SetNewCredentials builds a Credentials object from a username and password and hands it to any
 * IAuthenticable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;
using KeyFileController;

namespace BoardSharedStructures
{
    public static class StreamedResponseUtils
    {
        /// <summary>
        /// Reads the source from its current position to the end into memory, rewinds the copy,
        /// disposes the source, and swaps the caller's reference through ref. The caller ends up
        /// holding a MemoryStream with the whole content. The stream must not be null, because
        /// CopyTo would throw.
        /// </summary>
        public static void WrapMe(ref Stream st)
        {
            var ms = new MemoryStream();
            using (st)
            {
                st.CopyTo(ms);
                // Without the rewind, the caller would read nothing, since the copy leaves the
                // position at the end.
                ms.Position = 0;
            }
            // The reassignment comes after the using block has disposed the original, so the
            // caller never sees the closed stream.
            st = ms;
        }
    }

    [MessageContract]
    public class CapsuleFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageHeader]
        public string CapsulePath;

        [MessageHeader]
        public long FileSize;

        [MessageHeader]
        public bool Overwrite;

        /// <summary>
        /// WCF streaming with message contracts allows the Stream to be the only body member, which
        /// is why every other value in these classes is a header.
        /// </summary>
        [MessageBodyMember]
        public Stream Stream;

        public CapsuleFileInfo ()
        {}


        public CapsuleFileInfo(Stream stream, string fullCapsulePath, long fileSize, bool overwrite)
		{
			Stream=stream;
			FileSize=fileSize;
            CapsulePath = fullCapsulePath;
		    Overwrite = overwrite;
		}

        /// <summary>
        /// Nulling the field makes a second Dispose call do nothing, and makes a later CopyStream
        /// fail on the null stream.
        /// </summary>
        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        /// <summary>
        /// Buffers the body so it can be read after the transport stream has closed. It requires
        /// Stream to be set.
        /// </summary>
        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    [MessageContract]
    public class ScreenFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageHeader]
        public string CapsulePath;
        [MessageHeader]
        public Guid ScreenGuid;
        [MessageHeader]
        public DateTime DeserializeDateTime;

        [MessageHeader]
        public long FileSize;

        [MessageBodyMember]
        public Stream Stream;

        public ScreenFileInfo ()
        {}

        /// <summary>
        /// DeserializeDateTime is not set here and stays at DateTime's default unless assigned.
        /// </summary>
        public ScreenFileInfo(Stream stream, string capsulePath, Guid screenGuid, long fileSize)
		{
			Stream=stream;
			FileSize=fileSize;
            ScreenGuid = screenGuid;
		    CapsulePath = capsulePath;
		}

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    [MessageContract]
    public class MediaFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageHeader]
        public string CapsulePath;
        [MessageHeader]
        public Guid MediaGuid;

        [MessageHeader]
        public long FileSize;
        
        [MessageBodyMember]
        public Stream Stream;

        public MediaFileInfo ()
        {}

        public MediaFileInfo(Stream stream, string capsulePath, Guid mediaGuid, long fileSize)
		{
			Stream=stream;
            CapsulePath = capsulePath;
            MediaGuid = mediaGuid;
			FileSize=fileSize;
		}

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    [MessageContract]
    public class CloudFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageHeader]
        public string FileName;
        
        [MessageHeader]
        public long FileSize;

        [MessageBodyMember]
        public Stream Stream;

        [MessageHeader]
        public ClientRequest Request;

        public CloudFileInfo ()
        {}

        public CloudFileInfo(ClientRequest request, Stream stream, string fileName, long fileSize)
		{
			Stream=stream;
            FileName = fileName;
			FileSize=fileSize;
            Request = request;
		}

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }

        /// <summary>
        /// Runs the base behaviour first, then copies name, password, license and claim into
        /// Request. Request must be non-null, or this throws.
        /// </summary>
        public override void SetCredentials(Credentials cred)
        {
            base.SetCredentials(cred);
            Request.Username = cred.Username;
            Request.Password = cred.Password;
            Request.ClientLicense = cred.ClientLicense;
            Request.Claim = cred.Claim;
        }

    }

   
    [MessageContract]
    public class DummyStreamInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageHeader]
        public long FileSize;

        [MessageBodyMember]
        public Stream Stream;

        public DummyStreamInfo()
        {}

        public DummyStreamInfo(Stream stream, long  fileSize)
        {
            Stream=stream;
            FileSize=fileSize;
        }

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    [MessageContract]
    public class BLOBFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageBodyMember]
        public Stream Stream;

        public BLOBFileInfo ()
        {}

        public BLOBFileInfo(Stream stream)
		{
			Stream=stream;
		}

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    /// <summary>
    /// Inherits Stream and Dispose from BLOBFileInfo and adds the context of the write as headers.
    /// </summary>
    [MessageContract]
    public class BLOBFileWriteInfo : BLOBFileInfo, IStreamedResponse
    {
        [MessageHeader]
        public ClientRequestWithFilters Request;
        [MessageHeader]
        public SpreadCellChangedClass Cell;
        [MessageHeader]
        public CoreLayout Layout;
        [MessageHeader]
        public ClientFilters Filters;

        [MessageHeader]
        public BLOBType BLOBtoSave;

        /// <summary>
        /// Unlike CloudFileInfo, this copies name, password and license into Request but not the
        /// claim. Request must be non-null.
        /// </summary>
        public override void SetCredentials(Credentials cred)
        {
            base.SetCredentials(cred);
            Request.Username = cred.Username;
            Request.Password = cred.Password;
            Request.ClientLicense = cred.ClientLicense;
        }

        public BLOBFileWriteInfo ()
        {}

        /// <summary>
        /// Filters is not set by this constructor.
        /// </summary>
        public BLOBFileWriteInfo(ClientRequestWithFilters request, Stream stream, CoreLayout layout, SpreadCellChangedClass cell, BLOBType blobType) : base(stream)
        {
            Request = request;
            Layout = layout;
            Cell = cell;
            BLOBtoSave = blobType;
        }

        /// <summary>
        /// The new modifier hides the base CopyStream, and the interface is re-listed on this
        /// class, so IStreamedResponse calls reach this version. Both versions buffer the same
        /// inherited field.
        /// </summary>
        public new void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    [MessageContract]
    public class GlobalizationDictionaryRequest : EncodedCredentials
    {
        [MessageHeader]
        public readonly string Language;
        [MessageBodyMember]  
        public readonly DateTime LastUpdateDateTime;

        public GlobalizationDictionaryRequest()
        {}

        /// <summary>
        /// The readonly fields can be set only here; the parameterless constructor leaves a null
        /// language and a default date.
        /// </summary>
        public GlobalizationDictionaryRequest(string language, DateTime lastUpdateDateTime)
        {
            Language = language;
            LastUpdateDateTime = lastUpdateDateTime;
        }
    }

    [MessageContract]
    public class GlobalizationDictionaryFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageBodyMember]
        public Stream Stream;

        public GlobalizationDictionaryFileInfo()
        {}

        public GlobalizationDictionaryFileInfo(Stream stream)
        {
            Stream=stream;
        }

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    [MessageContract]
    public class DatabaseFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageHeader]
        public string DatabaseName;
        
        [MessageHeader]
        public long FileSize;

        [MessageHeader]
        public List<string> MoreActions;

        [MessageBodyMember]
        public Stream Stream;

        public DatabaseFileInfo ()
        {}

        public DatabaseFileInfo(string dbName, Stream stream, long fileSize, List<string> moreActions)
		{
			Stream=stream;
			FileSize=fileSize;
		    DatabaseName = dbName;
		    MoreActions = moreActions;
		}

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }

    /// <summary>
    /// The capsule path goes as the body, and the derived requests add their identifiers as
    /// headers.
    /// </summary>
    [MessageContract]
    public class CapsuleFileRequest : EncodedCredentials
    {
        [MessageBodyMember]
		public readonly string CapsulePath;

        public CapsuleFileRequest ()
        {}

        public CapsuleFileRequest (string capsulePath)
        {
            CapsulePath = capsulePath;
        }
    }

    [MessageContract]
    public class ScreenFileRequest : CapsuleFileRequest
    {
        [MessageHeader]
        public readonly Guid ScreenGuid;
        [MessageHeader]
        public readonly string CachingId;

        public ScreenFileRequest()
        {}

		public ScreenFileRequest(string capsulePath, Guid screenGuid, string instanceUniqueID): base(capsulePath) 
		{
			ScreenGuid=screenGuid;
			// The Guid is turned into its default hyphenated text, and the instance id is appended
			// to it. A null id adds nothing, so the key is then just the Guid text.
			CachingId = ScreenGuid + instanceUniqueID;
		}
    }

    [MessageContract]
    public class MediaFileRequest : CapsuleFileRequest
    {
        [MessageHeader]
        public readonly Guid MediaGuid;

        public MediaFileRequest()
        {}

		public MediaFileRequest(string capsulePath, Guid mediaGuid): base(capsulePath) 
		{
			MediaGuid=mediaGuid;
		}
    }

    [MessageContract]
    public class ExcelFileRequest : EncodedCredentials
    {
        [MessageBodyMember]
        public ClientRequest ClientRequest { get; set; }

        public ExcelFileRequest()
        {}

        public ExcelFileRequest(ClientRequest  clientRequest)
        {
            ClientRequest = clientRequest;
        }
    }

    [MessageContract]
    public class BLOBFileRequest : EncodedCredentials
    {
        [MessageBodyMember]
        public BLOBType BlobFileAttributes { get; set; }

        [MessageBodyMember]
        public string DbName { get; set; }

        public BLOBFileRequest()
        { }

        public BLOBFileRequest(string dbName, BLOBType blobFileAttributes)
        {
            BlobFileAttributes = blobFileAttributes;
            DbName = dbName;
        }
    }

    [MessageContract]
    public class BLOBFileNameRequest : EncodedCredentials
    {
        [MessageBodyMember]
        public string FileName { get; set; }

        public BLOBFileNameRequest()
        { }

        public BLOBFileNameRequest(string fileName)
        {
            FileName = fileName;
        }
    }

    [MessageContract]
    public class BeamFileRequest : EncodedCredentials
    {
        [MessageBodyMember]
        public string DbName { get; set; }
        [MessageBodyMember]
        public string ScenarioName { get; set; }

        [MessageBodyMember]
        public BeamFileType FileType { get; set; }

        public BeamFileRequest()
        { }

        public BeamFileRequest(string dbName, string scenarioName, BeamFileType fileType)
        {
            DbName = dbName;
            ScenarioName = scenarioName;
            FileType = fileType;
        }
    }

    [MessageContract]
    public class DatabaseFileRequest : EncodedCredentials
    {
        [MessageBodyMember]
        public string Database { get; set; }

        /// <summary>
        /// The file list travels as a header, while the database name is the body.
        /// </summary>
        [MessageHeader]
        public List<string> Files { get; set; }

        public DatabaseFileRequest()
        {}

        public DatabaseFileRequest(string dbName, List<string> files)
        {
            Database = dbName;
            Files = files;
        }
    }

    /// <summary>
    /// Classe d'extension pour manipuler l'ancien modèle de login.
    /// </summary>
    public static class IAuthenticableExtension
    {
        /// <summary>
        /// Envoi un nouveau credential dfinit par les paramtres
        /// </summary>
        public static T SetNewCredentials<T>(this T authenticable, string username, string password) where T : IAuthenticable
        {
            // A null target is returned unchanged without building credentials. Otherwise the same
            // instance is returned, so calls can be chained.
            if (authenticable != null)
            {
                // The claim is null, so CloudFileInfo.SetCredentials passes a null claim into its
                // Request.
                Credentials credentials = new Credentials(username, password, LicenseEnum.Wpf, null);
                authenticable.SetCredentials(credentials);
            }

            return authenticable;
        }
    }
}
