/*
 * Saves and loads the table of FolderProfile objects, keyed by string, in a fixed file under
 * BoardPath through SecureSerializer. Load returns an empty table when that file does not exist.
 */
using System.IO;
using BoardSharedStructures.Security;
using BoardUtilities;

namespace BoardSharedStructures.Security
{
    public static class FolderProfileManager
    {
        private static string GetPath()
        {
            // BoardPath is concatenated directly, so it must end with a separator to form a valid
            // path.
            return ServerSettings.Default.BoardPath + @"Board\Users\BoardFolderProfiles.dat";
        }

        public static void Save(GenericSerializableHashtableFast<string, FolderProfile> profiles)
        {
            SecureSerializer.WriteSecureFile(
                profiles, GetPath());
        }

        public static GenericSerializableHashtableFast<string, FolderProfile> Load()
        {
            var path = GetPath();

            return !File.Exists(path)
                ? new GenericSerializableHashtableFast<string, FolderProfile>()
                : SecureSerializer.ReadSecureFile<GenericSerializableHashtableFast<string, FolderProfile>>(
                    path);
        }
    }
}
