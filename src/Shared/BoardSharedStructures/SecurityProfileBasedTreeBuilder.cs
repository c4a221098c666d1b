/*
 * Builds a tree of folders and capsule files (.cpsx and .bcps) under a root, filtered by a
 * security profile. BuildTree lists the root's own capsules only when the profile allows the main
 * folder, and otherwise marks the root as not selectable. For each folder, CreateChild uses
 * AllowCapsulesFolders and the folder's relative path in CapsulesFolders to decide whether to list
 * its files or reject it. It rejects a folder by throwing UnauthorizedAccessException, and the
 * caller catches this to drop that subtree. Paths are compared case-insensitively as whole
 * relative paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using BoardSharedStructures.Security;
using BoardUtilities.Globalization;

namespace BoardUtilities
{
    public class SecurityProfileBasedTreeBuilder
    {
        public static FullSelectableDirectory BuildTree(DirectoryInfo di, bool saveFullPaths, BoardSecurityProfile securityProfile)
        {
            FullSelectableDirectory fsDir = new FullSelectableDirectory(di, saveFullPaths);
            fsDir.Name = di.Name;
            fsDir.Path = saveFullPaths ? di.FullName : string.Empty; // Root path

            DirectoryInfo[] diSubs = di.GetDirectories().Where(p => p.Name.ToUpper() != "PinBoard".ToUpper()).ToArray();
            Array.Sort(diSubs, new DirectoryInfoComparer());

            foreach (DirectoryInfo diSub in diSubs)
            {
                try
                {
                    fsDir.SubDirs.Add(CreateChild(diSub, saveFullPaths, di, securityProfile));
                }
                catch (UnauthorizedAccessException)
                {
                }
            }

            // With a null profile, root capsules are not listed and the root is not selectable.
            if (securityProfile != null && securityProfile.AllowCapsulesMainFolder)
            {
                FileInfo[] fis = GetAllCapsules(di);
                Array.Sort(fis, new FileInfoComparer());

                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        fsDir.SubDirs.Add(new FullSelectableDirectory(fi, saveFullPaths, di));
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
            else
            {
                fsDir.IsSelectable = false;
            }
            return fsDir;
        }

        private static FullSelectableDirectory CreateChild(DirectoryInfo di, bool saveFullPaths, DirectoryInfo root, BoardSecurityProfile securityProfile)
        {
            FullSelectableDirectory fsDir = new FullSelectableDirectory();
            fsDir.Name = di.Name;

            // The relative path is computed even when full paths are saved, because profile
            // matching always uses relative paths such as "A\B".
            string relativePath = di.FullName.Replace(root.FullName, string.Empty);
            if (relativePath.StartsWith(@"\"))
            {
                relativePath = relativePath.Substring(1, relativePath.Length - 1);
            }

            if (saveFullPaths)
                fsDir.Path = di.FullName;
            else
            {
                fsDir.Path = relativePath;
            }

            // In deny mode a listed folder is rejected before its subfolders are read, so its
            // unlisted descendants are dropped with it.
            if (securityProfile != null && securityProfile.AllowCapsulesFolders == CapsulesAccessMode.DenyAccessToListedSubFolders && IsListed(securityProfile, relativePath))
            {
                throw new UnauthorizedAccessException(Localize.Me("Your Board Security profile does not allow access to this folder."));
            }

            DirectoryInfo[] diSubs = di.GetDirectories().Where(p => p.Name.ToUpper() != "PinBoard".ToUpper()).ToArray();
            Array.Sort(diSubs, new DirectoryInfoComparer());
            foreach (DirectoryInfo diSub in diSubs)
            {
                try
                {
                    fsDir.SubDirs.Add(CreateChild(diSub, saveFullPaths, root, securityProfile));
                }
                catch (UnauthorizedAccessException)
                {
                }
            }

            // With a profile in allow-all mode, every folder lists its files. In allow-listed
            // mode, a folder lists them when it or an ancestor is listed; for example, with ["A"]
            // listed, "A\B" gets its files.
            if (securityProfile != null && securityProfile.AllowCapsulesFolders != CapsulesAccessMode.DenyAccessToListedSubFolders)
            {
                bool add = securityProfile.AllowCapsulesFolders == CapsulesAccessMode.AllowAccessToAllSubFolders ||
                           IsListed(securityProfile, relativePath) || IsInsideListedFolder(securityProfile, relativePath);
                if (add)
                {
                    AddFiles(di, saveFullPaths, root, fsDir);
                }
            }
            else
            {
                // Reached with a null profile or in deny mode; with a null profile IsListed is
                // false, so every folder lists its files.
                if (!IsListed(securityProfile, relativePath))
                {
                    AddFiles(di, saveFullPaths, root, fsDir);
                }
            }
            if (securityProfile != null && securityProfile.AllowCapsulesFolders == CapsulesAccessMode.AllowAccessToListedSubFolders)
            {
                // In allow-listed mode, a folder left with no folder children that is neither
                // listed nor inside a listed folder is rejected. For example, with ["A\B"] listed,
                // "A" survives without files only as the route to "A\B", while an unlisted "C" is
                // dropped.
                if (fsDir.SubDirs.Count == 0 || fsDir.SubDirs.All(x => x.IsFile))
                {
                    if (!IsListed(securityProfile, relativePath) && !IsInsideListedFolder(securityProfile, relativePath))
                    {
                        throw new UnauthorizedAccessException(Localize.Me("Your Board Security profile does not allow access to this folder."));
                    }
                }
            }
            return fsDir;
        }

        /// <summary>
        /// File paths are made relative to the root rather than to this folder, giving for example
        /// "A\B\x.cpsx".
        /// </summary>
        private static void AddFiles(DirectoryInfo di, bool saveFullPaths, DirectoryInfo root, FullSelectableDirectory fs)
        {
            FileInfo[] fis = GetAllCapsules(di);
            Array.Sort(fis, new FileInfoComparer());
            foreach (FileInfo fi in fis)
            {
                try
                {
                    fs.SubDirs.Add(new FullSelectableDirectory(fi, saveFullPaths, root));
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private static bool IsListed(BoardSecurityProfile profile, string relativeFolderPath)
        {
            if (profile == null)
                return false;

            if (profile.CapsulesFolders == null || profile.CapsulesFolders.Count == 0)
                return false;

            // The case-insensitive match requires the whole relative path to be equal, separators
            // included, so "a\b" matches "A\B" but not "A".
            return profile.CapsulesFolders.Exists(s => s.ToLower() == relativeFolderPath.ToLower());
        }

        private static bool IsInsideListedFolder(BoardSecurityProfile profile, string relativeFolderPath)
        {
            string path = relativeFolderPath;
            // Drops the last segment on each pass: "A\B\C" checks "A\B" and then "A". The folder
            // itself is not checked.
            while (!string.IsNullOrEmpty(path) && path.Contains(@"\"))
            {
                path = path.Substring(0, path.LastIndexOf(@"\"));
                if (IsListed(profile, path))
                {
                    return true;
                }
            }
            return false;
        }

        public static FileInfo[] GetAllCapsules(DirectoryInfo di)
        {
            // Returns .cpsx files first and then .bcps files; the callers sort the array
            // afterwards.
            return Enumerable.Concat(di.GetFiles("*.cpsx"), di.GetFiles("*.bcps")).ToArray();
        }
    }
}
