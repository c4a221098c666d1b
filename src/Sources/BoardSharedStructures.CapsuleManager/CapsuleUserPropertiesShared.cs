/*
 * Binary-serializable holder of three plain values: a pinned flag, a last-opened date and an
 * integer rating.
 */
using System;

namespace BoardCapsuleManager
{
    [Serializable]
    public class CapsuleUserPropertiesShared
    {
        public bool IsPinned { get; set; }
        public DateTime LastOpenedDate { get; set; }
        public int Rating { get; set; }
    }
}
