/*
 * Message contract asking for content under a capsule. The sub-path and a caching key go as
 * headers, beside the capsule path inherited as the body.
 */
using System.ServiceModel;

namespace BoardSharedStructures
{
    [MessageContract]
    public class CapsuleContentRequest : CapsuleFileRequest
    {
        [MessageHeader]
        public readonly string SubPath;
        [MessageHeader]
        public readonly string CachingId;

        public CapsuleContentRequest()
        {}

        public CapsuleContentRequest(string capsulePath, string subPath, string instanceUniqueId) : base(capsulePath)
        {
            SubPath = subPath;
            // The key is plain concatenation, so sub-path "a/b" and id "x1" give "a/bx1".
            CachingId = subPath + instanceUniqueId;
        }
    }
}
