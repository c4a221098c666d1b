using System.IO;

namespace BoardCapsuleManager
{
    /// <summary>
    /// Extension methods on streams.
    /// </summary>
    public static class StreamExtensions
    {
        private const int BUFFERSIZE = 262144;

        /// <summary>
        /// Copies what is left of the stream into a new memory stream, positioned at its start.
        /// </summary>
        public static MemoryStream ToMemoryStream(this Stream stream)
        {
            var ms = new MemoryStream();
            byte[] buffer = new byte[BUFFERSIZE];
            int actual;
            while ((actual = stream.Read(buffer, 0, buffer.Length)) != 0)
            {
                ms.Write(buffer, 0, actual);
            }
            ms.Position = 0;
            return ms;
        }
    }
}
