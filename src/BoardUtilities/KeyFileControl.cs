/*
 * Access-right flags for file mappings; [Flags] lets values combine with bitwise OR.
 */
using System;

namespace BoardUtilities
{
    [Flags]
    internal enum Win32FileMapAccess : int
    {
        FILE_MAP_COPY = 0x0001,
        FILE_MAP_WRITE = 0x0002,
        FILE_MAP_READ = 0x0004,
        FILE_MAP_ALL_ACCESS = 0xF001F,
    }
}
