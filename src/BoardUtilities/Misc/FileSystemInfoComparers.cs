using System.Collections.Generic;
using System.IO;
using System;

namespace BoardUtilities
{
    /// <summary>
    /// Orders files by name, ignoring case, as the folder trees list them.
    /// </summary>
    public class FileInfoComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Orders directories by name, ignoring case, as the folder trees list them.
    /// </summary>
    public class DirectoryInfoComparer : IComparer<DirectoryInfo>
    {
        public int Compare(DirectoryInfo x, DirectoryInfo y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
