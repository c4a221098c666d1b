/*
 * Builds a selectable tree from a set of folder paths relative to a root, using only the keys of
 * the dictionary. It skips a key equal to PINBOARD and any path that does not exist on disk. Each
 * remaining path is split on backslashes, and BuildTreeRecursive walks or creates one node per
 * segment, reusing nodes already made for a shared prefix. At the last segment it adds that
 * folder's capsule files as file nodes. The key "\" stands for the root itself, so it lists the
 * root's capsules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardSharedStructures;

namespace BoardUtilities
{
    public class FolderProfileBasedTreeBuilder
    {
        public static FullSelectableDirectory BuildTree(DirectoryInfo root, SortedDictionary<string, TSECURITYACCESS> folders)
        {
            FullSelectableDirectory fsDir = new FullSelectableDirectory();
            fsDir.Name = root.Name;
            fsDir.Path = "\\"; // Root path
            foreach (var path in folders.Keys)
            {
                if (path.ToUpper() == "PINBOARD" ||
                    !Directory.Exists(Path.Combine(root.FullName, path))) // skip PINBOARD folder or the ones don't exist
                    continue;

                // "\" gives no segments, so capsules are listed straight into the root; "A\B"
                // gives ["A", "B"].
                var fs = path == "\\" ? new string[0] : path.Split('\\');
                BuildTreeRecursive(fs, fsDir, root.FullName, "");
            }
            return fsDir;
        }

        private static void BuildTreeRecursive(string[] folders, FullSelectableDirectory selDir, string rootPath, string concatenatePath)
        {
            if (folders.Length > 0)
            {
                // Matching is an exact, case-sensitive name comparison, and the cast assumes
                // existing children are FullSelectableDirectory.
                ISelectableDirectory existing = selDir.SubDirs.FirstOrDefault(x => x.Name == folders[0].ToString());
                if (existing != null)
                {
                    BuildTreeRecursive(folders.Skip(1).ToArray(), (FullSelectableDirectory)existing, rootPath, Path.Combine(concatenatePath, folders[0]));
                    return;
                }

                // Only the Name of this DirectoryInfo is used, which is the segment itself.
                var di = new DirectoryInfo(Path.Combine(selDir.Path, folders[0]));

                FullSelectableDirectory subDir = new FullSelectableDirectory(di, false);
                subDir.Name = di.Name;
                subDir.Path = Path.Combine(concatenatePath, di.Name);

                // Inserts the new folder after the last folder child, ahead of the files. For
                // example, children [F1, F2, x.cpsx] put it at index 2, and with no folder
                // children it goes to index 0.
                int i = selDir.SubDirs.IndexOf(selDir.SubDirs.LastOrDefault(x => !x.IsFile));
                int insertPosition = i == -1 ? 0 : i + 1; // if no folders were added add to the top
                selDir.SubDirs.Insert(insertPosition, subDir);
                BuildTreeRecursive(folders.Skip(1).ToArray(), subDir, rootPath, Path.Combine(concatenatePath, folders[0]));
            }
            else
            {
                // Files are listed only for the folder at the end of a path, so a folder reached
                // only as a prefix of a longer key gets no files.
                var di = new DirectoryInfo(Path.Combine(rootPath, concatenatePath));
                FileInfo[] fis = SecurityProfileBasedTreeBuilder.GetAllCapsules(di);
                Array.Sort(fis, new FileInfoComparer());
                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        // The constructor's path is overwritten with the root-relative folder path
                        // joined with the file name.
                        selDir.SubDirs.Add(new FullSelectableDirectory(fi, false,di){Path = Path.Combine(concatenatePath, fi.Name)});
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
        }
    }
}
