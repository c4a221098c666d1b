/*
 * Describes one capsule file sent as a streamed service message. The capsule path, sub-path, a
 * timestamp and the file size travel as message headers, and the content is the single body member
 * Stream. Dispose releases that stream, and CopyStream passes the field by reference so it can be
 * replaced.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using System.IO;

namespace BoardSharedStructures
{
    [MessageContract]
    public class CapsuleContentFileInfo : EncodedCredentials, IDisposable, IStreamedResponse
    {
        [MessageHeader]
        public string CapsulePath;

        [MessageHeader]
        public string SubPath;

        [MessageHeader]
        public DateTime DeserializeDateTime;

        [MessageHeader]
        public long FileSize;

        [MessageBodyMember]
        public Stream Stream;

        public CapsuleContentFileInfo() {}

        public CapsuleContentFileInfo(Stream stream, string capsulePath, string subPath, long fileSize)
        {
            // DeserializeDateTime is not set here and keeps its default value.
            Stream = stream;
            FileSize = fileSize;
            SubPath = subPath;
            CapsulePath = capsulePath;
        }

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                // Setting the field to null turns a second Dispose call into a no-op.
                Stream = null;
            }
        }

        public void CopyStream()
        {
            StreamedResponseUtils.WrapMe(ref Stream);
        }
    }
}
