/*
 * Checks whether a user may reach a capsule file or save a procedure, and throws a
 * BoardServerException when not. RequestPermission URL-decodes the target path and resolves it
 * through CheckValidPath. CheckValidPath rejects null paths, paths containing "..", and paths
 * starting with ".". It roots relative paths under CAPSULE_DIR and uses CheckFilePath to confirm
 * the result stays inside that directory. Access is then decided by the PinBoard shortcut, by
 * BoardCapsuleManager when folder profiles are enabled, or else by the profile's main-folder flag
 * and folder list. The folder list is checked by walking up from the file's folder with
 * IsCapsulesRoot and IsFolderListed. CheckProcedurePermission separately gates procedure saves by
 * license and by how security-critical the procedure is.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BoardCapsuleManager;
using BoardUtilities;
using BoardUtilities.Globalization;
using Procedures;
using System.Web;


namespace BoardSharedStructures.Security
{
    public static class CapsulesSecurity
    {
        private static FileInfo CheckValidPath(string path)
        {
            FileInfo file = null;

            if (path == null)
            {
                throw new BoardServerException(Localize.Me("Invalid Path."), BoardErrorCodes.PathIsNull);
            }

            if (path.Contains(".."))
            {
                throw new BoardServerException(Localize.Me("Invalid Path."), BoardErrorCodes.InvalidPath);
            }

            if (path.StartsWith("."))
            {
                throw new BoardServerException(Localize.Me("Invalid Path."), BoardErrorCodes.InvalidPath);
            }

            try
            {
                // A path that already contains CAPSULE_DIR is used as given; any other path is
                // taken as relative and prefixed, so "Sales\a.cps" becomes CAPSULE_DIR followed by
                // "Sales\a.cps".
                if (path.Contains(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR))
                {
                    file = new FileInfo(path);
                }
                else
                {
                    file = new FileInfo(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR + path);
                }

                CheckFilePath(file, BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR);

                return file;
            }
            catch (Exception e)
            {
                // Every failure in this block, including CheckFilePath's own rejection, is
                // rethrown as one exception with error code 5009 and the original as inner
                // exception.
                throw new BoardServerException(Localize.Me("Invalid Path"), e) {ErrorCode = 5009};
            }
        }

        public static void CheckFilePath(FileInfo file, string validPath)
        {
            // Trimming the trailing backslash lets files directly in the root pass: for validPath
            // "C:\Caps\" and file "C:\Caps\x.cps", DirectoryName is "C:\Caps", which starts with
            // the trimmed "C:\Caps". The comparison ignores case through ToUpper.
            validPath = validPath.TrimEnd('\\');
            if (!file.DirectoryName.ToUpper().StartsWith(validPath.ToUpper()))
            {
                throw new BoardServerException(
                    "The path is not valid, files can be uploaded only in the Dataset directory");
            }
        }

        /// <summary>
        /// Builds a FileInfo from the name and applies the same directory-prefix rule; any
        /// exception from either step reaches the caller.
        /// </summary>
        public static void CheckFilePath(string fileName, string validPath)
        {
            FileInfo file = null;

            try
            {
                file = new FileInfo(fileName);
                CheckFilePath(file, validPath);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Only a procedure that ProcedureAnalyzer flags as security-critical needs the profile's
        /// CanExecuteSecurityCriticalProcedures right. A null procedure is refused before any
        /// deserialization.
        /// </summary>
        public static void CanSaveSecurityCriticalProcedures(string procedure,
            BoardSecurityProfile currentUserSecurityProfile)
        {
            if (procedure == null)
            {
                throw new BoardServerException(Localize.Me("Cannot Save Procedure."), BoardErrorCodes.ProcedureNotFound);
            }
            var obj = SerializationHelper.DeserializeProcedureFromString(procedure);
            bool isSecurityCritical = ProcedureAnalyzer.IsSecurityCritical(obj);

            if (isSecurityCritical && currentUserSecurityProfile.CanExecuteSecurityCriticalProcedures == false)
            {
                throw new BoardServerException(Localize.Me("Cannot Save Procedure."),
                    BoardErrorCodes.NoRightsToSaveSecureCritical);
            }
            
        }

        /// <summary>
        /// Only Retail and User licenses pass. The procedure text is parsed only when save is true.
        /// </summary>
        public static void CheckProcedurePermission(string procedure, BoardSecurityProfile currentUserSecurityProfile,
            bool save)
        {
            if (currentUserSecurityProfile.License != LicenseType.Retail &&
                currentUserSecurityProfile.License != LicenseType.User)
            {
                throw new BoardServerException(Localize.Me("Access Denied"), BoardErrorCodes.NoValidLicense);
            }

            if (save)
            {
                CanSaveSecurityCriticalProcedures(procedure, currentUserSecurityProfile);
            }
        }
        
        public static void RequestPermission(string targetPath, BoardSecurityProfile profile,
            CapsulePermissionType permissionType)
        {
            // The path is upper-cased before decoding; later prefix checks upper-case both sides.
            targetPath = targetPath.ToUpperInvariant();

            string path = HttpUtility.UrlDecode(targetPath);

            // Creates the capsules root if it is missing, before any path is resolved against it.
            if (!Directory.Exists(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR))
            {
                Directory.CreateDirectory(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR);
            }
            
            var capsule = CheckValidPath(path);
            // Anything under the PinBoard subfolder is allowed right away, even with a null
            // profile, because this check runs before the profile null check.
            if (capsule.ToString().ToUpper().StartsWith((BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR+@"PinBoard\").ToUpper()))
            {
                return;
            }
            if (profile == null)
            {
                throw new BoardServerException(Localize.Me("Access Denied."), BoardErrorCodes.ProfileIsNull);
            }

            // DestinationFolder requests are refused for any license whose enum value is above
            // User.
            if (permissionType == CapsulePermissionType.DestinationFolder && profile.License > LicenseType.User)
            {
                throw new BoardServerException(Localize.Me("Access Denied."),
                    BoardErrorCodes.CannotAccessMainFolder);
            }

            string folder = capsule.Directory.FullName;

            // When folder-profile security is on, BoardCapsuleManager alone decides, and none of
            // the mode checks below run.
            if (ServerSettings.Default.IsSecurityFolderProfileEnabled)
            {
                bool res = BoardCapsuleManager.BoardCapsuleManager.RequestPermission(capsule.FullName, profile,
                    permissionType, BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR);
                if (!res)
                {
                    throw new BoardServerException(Localize.Me("Access Denied."),
                        BoardErrorCodes.CannotAccessResource);
                }
                return;
            }

            // A file sitting directly in the root needs AllowCapsulesMainFolder, whatever the
            // folder mode is.
            if (IsCapsulesRoot(capsule.Directory.FullName))
            {
                if (!profile.AllowCapsulesMainFolder)
                {
                    throw new BoardServerException(Localize.Me("Access Denied."),
                        BoardErrorCodes.CannotAccessMainFolder);
                }
                return;
            }

            // Mode None grants every subfolder.
            if (profile.AllowCapsulesFolders == CapsulesAccessMode.None)
            {
                return;
            }

            //folder are relative to root capsules folders, folder is absolute
            if (profile.AllowCapsulesFolders == CapsulesAccessMode.AllowAccessToListedSubFolders)
            {
                //scan path up to root
                while (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    // Walks up from the file's folder, and the first listed ancestor grants
                    // access. For a file in Root\A\B with A listed, B fails the check, its parent
                    // A matches, and the method returns. Reaching the root, a folder that does not
                    // exist, or the top of the drive ends in denial.
                    if (IsCapsulesRoot(folder)) //if we are at root of folders, something shoud have matched and we did not
                    {
                        throw new BoardServerException(Localize.Me("Access Denied."),
                            BoardErrorCodes.CannotAccessResource);
                    }
                    if (IsFolderListed(profile, folder))
                    {
                        return;
                    }

                    DirectoryInfo parent = Directory.GetParent(folder);
                    if (parent == null)
                    {
                        break;
                    }
                    folder = parent.FullName;
                }

                //no match, throw
                throw new BoardServerException(Localize.Me("Access Denied."), BoardErrorCodes.CannotAccessResource);
            }
            else if (profile.AllowCapsulesFolders == CapsulesAccessMode.DenyAccessToListedSubFolders)
            {
                // This walk mirrors the allow walk with the outcomes swapped: a listed ancestor
                // denies, while reaching the root or the top of the drive allows. It does not
                // check that the folder exists.
                while (!string.IsNullOrEmpty(folder))
                {
                    if (IsCapsulesRoot(folder)) //if we are at root of folders, no match, do not throw
                    {
                        return;
                    }
                    if (IsFolderListed(profile, folder))
                    {
                        throw new BoardServerException(Localize.Me("Access Denied."),
                            BoardErrorCodes.CannotAccessResource);
                    }

                    DirectoryInfo parent = Directory.GetParent(folder);
                    if (parent == null)
                    {
                        return;
                    }
                    folder = parent.FullName;
                }
            }
        }

        /// <summary>
        /// Entries are compared after the CAPSULE_DIR text is removed from the absolute folder, and
        /// the comparison ignores case. An empty folder or an empty list returns false, while mode
        /// None counts every folder as listed.
        /// </summary>
        public static bool IsFolderListed(this BoardSecurityProfile profile, string absoluteFolder)
        {
            if (string.IsNullOrEmpty(absoluteFolder))
            {
                return false;
            }

            if (profile.AllowCapsulesFolders == CapsulesAccessMode.None)
            {
                return true;
            }
            if (profile.CapsulesFolders == null || profile.CapsulesFolders.Count == 0)
            {
                return false;
            }
            //relativize folder
            string relativeFolder = absoluteFolder.Replace(BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR, "");
            return profile.CapsulesFolders.Exists(d => d.ToLower() == relativeFolder.ToLower());
        }

        /// <summary>
        /// Drops one trailing backslash from each side and then compares them exactly, so
        /// "C:\Caps\" and "C:\Caps" count as the same root.
        /// </summary>
        public static bool IsCapsulesRoot(string folder)
        {
            //folder is absolute path
            string tempFolder = folder;
            //remove trailing \
            if (tempFolder.EndsWith(@"\"))
            {
                tempFolder = folder.Substring(0, tempFolder.LastIndexOf(@"\"));
            }

            string tempCapsulesDir = BoardCapsuleManager.BoardCapsuleManager.CAPSULE_DIR;
            //remove trailing \
            if (tempCapsulesDir.EndsWith(@"\"))
            {
                tempCapsulesDir = tempCapsulesDir.Substring(0, tempCapsulesDir.LastIndexOf(@"\"));
            }

            return tempFolder == tempCapsulesDir;
        }
    }
}
