using System.IO;

namespace BoardCapsuleManager
{
    /// <summary>
    /// Extension methods on streams.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// 262144 bytes is a 256 KB copy buffer.
        /// </summary>
        private const int BUFFERSIZE = 262144;

        /// <summary>
        /// Copies what is left of the stream into a new memory stream, positioned at its start.
        /// </summary>
        public static MemoryStream ToMemoryStream(this Stream stream)
        {
            var ms = new MemoryStream();
            // Copies from the stream's current position; the source is neither rewound nor
            // disposed.
            stream.CopyTo(ms, BUFFERSIZE);
            ms.Position = 0;
            return ms;
        }
    }
}
