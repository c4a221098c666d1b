/*
 * Best-effort cleanup of a folder's top-level files. One method deletes files whose paths contain
 * no hyphen, and the other deletes files created more than a given number of days ago. Both clear
 * the read-only flag before deleting. Both swallow every error, so a file that fails is skipped
 * and neither method throws.
 */
using System;
using System.Linq;
using System.IO;

namespace BoardUtilities
{
    public static class TempDirectoryUtilites
    {
        public static void PurgeHTTPFiles(String path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    foreach (String file in Directory.GetFiles(path))
                    {
                        // The test runs on the full path returned by GetFiles, so a hyphen in any
                        // directory name within path keeps every file from being deleted.
                        if (!file.Contains("-"))
                        {
                            try
                            {
                                FileInfo fi = new FileInfo(file);
                                // Clearing read-only first lets File.Delete remove read-only
                                // files.
                                fi.IsReadOnly = false;
                                File.Delete(file);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
        public static void PurgeDirectory(String path, int days)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // Example: days = 7 at noon removes files created before noon seven days
                    // earlier, while days = 0 targets everything created before now.
                    DateTime purgeBefore = DateTime.Now.Subtract(new TimeSpan(days, 0, 0, 0));
                    foreach (String file in Directory.GetFiles(path))
                    {
                        DateTime creationTime = File.GetCreationTime(file);
                        if (creationTime < purgeBefore)
                        {
                            try
                            {
                                FileInfo fi = new FileInfo(file);
                                fi.IsReadOnly = false;
                                File.Delete(file);
                            }
                            catch
                            {
                            }
                        }
                    }
                }

            }
            catch
            {

            }
        }
    }
}
