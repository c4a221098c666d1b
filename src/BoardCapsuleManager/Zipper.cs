/*
 * Stores and retrieves named entries inside password-protected zip archives on disk using
 * DotNetZip. Each method that takes an entry name first normalizes it to forward slashes with no
 * leading slash. Each call opens the archive inside a using block and disposes it before
 * returning, so no archive stays open between calls. Reads can fall back to an attempt without the
 * password, while writes and deletes set the shared password built once in the static constructor.
 * Failures surface as ZipException or EntryNotFoundException, or as empty or null results from the
 * date lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using BoardUtilities.Globalization;
using Ionic.Zip;
using CompressionLevel = Ionic.Zlib.CompressionLevel;

namespace BoardCapsuleManager
{
    /// <summary>
    /// It deals it opening zip files.
    /// </summary>
    public static class Zipper
    {
        /// <summary>
        /// Chunk size in bytes (256 KiB) that WriteInZip uses when copying the incoming stream.
        /// </summary>
        private const int BUFFERSIZE = 262144;

        /// <summary>
        /// Password shared by every archive operation here; it is set once by the static
        /// constructor and never reassigned.
        /// </summary>
        private static readonly string _zipPassword;
        /// <summary>
        /// Creates a random string made of letters, number and a space.
        /// </summary>
        static Zipper()
        {
            // Each of the 20 rounds appends one uppercase letter (26 * [0,1) + 65 floors to
            // 65..90, A to Z) and one digit from Next() % 10, then a trailing space follows,
            // giving 41 characters.
            int length = 20;
            StringBuilder sb = new StringBuilder();
            // The constant seed makes the generator repeat the same sequence each time the type
            // initializes on a given runtime, so archives saved in earlier runs can still be
            // opened.
            Random rnd = new Random(64);
            char c;
            for (int i = 0; i < length; i++)
            {
                c = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * rnd.NextDouble() + 65)));
                sb.Append(c);
                sb.Append(rnd.Next() % 10);
            }
            sb.Append(Convert.ToChar(32));
            _zipPassword = sb.ToString();
        }

        #region HybridAPI

        /// <summary>
        /// This method is the hybrid version of an API that is known to CPAPI 
        /// to be an API inside the SAPIZIP module, but not in other modules.
        /// This version must be hybrid because CPAPI can be deployed server side or client side.
        /// </summary>
        public static void DeleteInZip(string zipFile, string fileWithinZip)
        {
            if (!File.Exists(zipFile))
            {
                // A missing archive and any failure during read, remove or save raise the same
                // ZipException; the placeholder is filled with an empty string, so the message
                // carries no path.
                throw new ZipException(string.Format(Localize.Me("Cannot access file {0}"), string.Empty));
            }
            fileWithinZip = fileWithinZip.Replace('\\', '/');
            if (fileWithinZip.StartsWith("/"))
            {
                fileWithinZip = fileWithinZip.TrimStart('/');
            } 
            try
            {
                using (ZipFile zip = ZipFile.Read(zipFile))
                {
                    zip.Password = _zipPassword;
                    // RemoveEntry changes only the in-memory archive; Save writes the change back
                    // to the same file.
                    zip.RemoveEntry(fileWithinZip);
                    zip.Save();
                }
            }
            catch
            {                
                throw new ZipException(string.Format(Localize.Me("Cannot access file {0}"), string.Empty));
            }
        }

        /// <summary>
        /// Reads the modified date of the input file and returns it as a string.
        /// </summary>
        public static string ModifiedDate(string zipFilePath, string fileWithinZip)
        {
            // The normalized name must equal the stored FileName exactly, with no separator
            // conversion on the stored side. The first match's LastModified is formatted with
            // DateTime.ToString; a missing file, no match or any exception yields an empty string.
            if (!File.Exists(zipFilePath))
            {
                return string.Empty;
            }
            fileWithinZip = fileWithinZip.Replace('\\', '/');
            if (fileWithinZip.StartsWith("/"))
            {
                fileWithinZip = fileWithinZip.TrimStart('/');
            }
            try
            {
                using (ZipFile zip = ZipFile.Read(zipFilePath))
                {
                    zip.Password = _zipPassword;
                    foreach (ZipEntry ze in zip)
                    {
                        if (ze.FileName == fileWithinZip)
                        {
                            return ze.LastModified.ToString();
                        }
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as ModifiedDate, but it returns the raw DateTime, or null on a missing file,
        /// no match or any error.
        /// </summary>
        public static DateTime? ModifiedDateTime(string zipFilePath, string fileWithinZip)
        {
            if (!File.Exists(zipFilePath))
            {
                return null;
            }
            fileWithinZip = fileWithinZip.Replace('\\', '/');
            if (fileWithinZip.StartsWith("/"))
            {
                fileWithinZip = fileWithinZip.TrimStart('/');
            }
            try
            {
                using (ZipFile zip = ZipFile.Read(zipFilePath))
                {
                    zip.Password = _zipPassword;
                    foreach (ZipEntry ze in zip)
                    {
                        if (ze.FileName == fileWithinZip)
                        {
                            return ze.LastModified;
                        }
                    }
                }
            }
            catch
            {
            } 
            return null;
        }

        /// <summary>
        /// Tries first with the shared password; the three-argument overload then falls back to a
        /// second attempt without it.
        /// </summary>
        public static Stream ReadFromZip(string zipFilePath, string fileWithinZip)
        {
            return ReadFromZip(zipFilePath, fileWithinZip, true);
        }

        /// <summary>
        /// A missing archive throws ZipException from GetZipEntry; any later error while scanning
        /// counts as not found.
        /// </summary>
        public static bool FileExistsInZip(string zipFilePath, string fileWithinZip, bool b)
        {
            return GetZipEntry(zipFilePath, fileWithinZip, b) != null;
        }

        /// <summary>
        /// The path is URL-decoded first, so "%20" becomes a space before the existence check.
        /// Backslashes in stored names become slashes before comparison, and the first match is
        /// returned after the using block has disposed the archive, so FileExistsInZip only tests
        /// the result against null.
        /// </summary>
        private static ZipEntry GetZipEntry(string zipFilePath, string fileWithinZip, bool b)
        {
            zipFilePath = HttpUtility.UrlDecode(zipFilePath);
            if (!File.Exists(zipFilePath))
            {
                throw new ZipException(string.Format(Localize.Me("Cannot access file {0}"), string.Empty));
            }
            fileWithinZip = fileWithinZip.Replace('\\', '/');
            if (fileWithinZip.StartsWith("/"))
            {
                fileWithinZip = fileWithinZip.TrimStart('/');
            }
            ZipFile zip = null;
            try
            {
                using (zip = new ZipFile(zipFilePath, Encoding.UTF8))
                {
                    // b decides whether the shared password is applied; true is the protected
                    // case.
                    if(b) zip.Password = _zipPassword;
                    foreach (ZipEntry ze in zip)
                    {
                        if (ze.FileName.Replace('\\', '/') == fileWithinZip)
                        {
                            return ze;
                        }
                    }                
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Unlike GetZipEntry, this keeps scanning and takes the last entry whose normalized name
        /// matches. If reading that entry throws, the archive is disposed and, when b is true, the
        /// whole read repeats once with b false. A failure in the second attempt, or no matching
        /// entry, ends in EntryNotFoundException naming the path. Errors from opening or scanning
        /// the archive are rethrown unchanged.
        /// </summary>
        public static Stream ReadFromZip(string zipFilePath, string fileWithinZip, bool b)
        {
            zipFilePath = HttpUtility.UrlDecode(zipFilePath);
            if (!File.Exists(zipFilePath))
            {
                throw new ZipException(string.Format(Localize.Me("Cannot access file {0}"), string.Empty));
            }
            fileWithinZip = fileWithinZip.Replace('\\', '/');
            if (fileWithinZip.StartsWith("/"))
            {
                fileWithinZip = fileWithinZip.TrimStart('/');
            }
            ZipFile zip = null;
            try
            {                
                    using (zip = new ZipFile(zipFilePath, Encoding.UTF8))
                    {
                        if(b)zip.Password = _zipPassword;
                        ZipEntry entry = null;
                        foreach (ZipEntry ze in zip)
                        {
                            if (ze.FileName.Replace('\\', '/') == fileWithinZip)
                            {
                                entry = ze;
                            }
                        }
                        if (entry != null)
                        {
                            try
                            {
                                // OpenReader gets the shared password in both modes; the result is
                                // rewound to position 0 so callers read from the start.
                                MemoryStream ms = entry.OpenReader(_zipPassword).ToMemoryStream();
                                ms.Position = 0;
                                return ms;
                            }
                            catch
                            {
                                if (zip != null) zip.Dispose();
                                if (b)
                                {
                                    return ReadFromZip(zipFilePath, fileWithinZip, false);
                                }
                            }
                        }
                        else
                        {
                            if (zip != null) zip.Dispose();
                        }
                    }                
            }
            catch
            {
                throw;
            }
            throw new EntryNotFoundException(string.Format(Localize.Me("Entry not found on file {0}"), zipFilePath));
        }

        public static List<string> ViewZipFiles(string zipFilePath, string filter)
        {
            return ViewZipFiles(zipFilePath, filter, true);
        }

        private static List<string> ViewZipFiles(string zipFilePath, string filter, bool b)
        {
            if (!File.Exists(zipFilePath))
            {
                return new List<string>();
            }
            List<string> retVal = new List<string>();
            using (ZipFile zip = new ZipFile(zipFilePath, Encoding.UTF8))
            {
                foreach (ZipEntry ze in zip)
                {
                    if (!ze.IsDirectory)
                    {
                        if (string.IsNullOrEmpty(filter) || ze.FileName.StartsWith(filter))
                        {
                            retVal.Add(ze.FileName.Replace('/', '\\'));
                        }
                    }
                }
            }
            return retVal;
        }

        public static List<string> ViewZipFiles(string zipFilePath)
        {
            return ViewZipFiles(zipFilePath, null);
        }

        /// <summary>
        /// Writes a file within the ZIP file.
        /// </summary>
        public static void WriteInZip(Stream content, 
                                            string zipFilePath, 
                                            string fileWithinZip,
                                            bool setPassword = true)
        {
            // The archive path is URL-decoded, and its folder is created if it is missing, before
            // the archive is opened.
            zipFilePath = HttpUtility.UrlDecode(zipFilePath);
            if (!Directory.Exists(Path.GetDirectoryName(zipFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(zipFilePath));
            }
            fileWithinZip = fileWithinZip.Replace('\\', '/');
            if (fileWithinZip.StartsWith("/")) 
            {
                fileWithinZip = fileWithinZip.TrimStart('/');
            }
            ZipFile zip = null;
            try
            {                
                using (MemoryStream ms2 = new MemoryStream())
                {
                    byte[] buffer = new byte[BUFFERSIZE];
                    int actual;
                    
                    // Copies the content from its current position to the end into memory in
                    // BUFFERSIZE chunks; the copy is rewound and stays open until Save returns,
                    // because the entry takes its data from it.
                    while((actual=content.Read(buffer,0,buffer.Length))!=0)
                    {
                        ms2.Write(buffer,0,actual);    
                    }
                    ms2.Position = 0;

                    using (zip = new ZipFile(zipFilePath, Encoding.UTF8))
                    {
                        zip.Password = _zipPassword;
                        zip.CompressionLevel = Ionic.Zlib.CompressionLevel.Level2;
                        // UpdateEntry adds the entry or replaces one with the same name,
                        // compressed at Level2 under the shared password, and Save writes the
                        // archive to zipFilePath.
                        zip.UpdateEntry(fileWithinZip, ms2);
                        zip.Save();
                    }
                }                
            }
            catch
            {
                // Any failure in copying, opening or saving becomes a ZipException naming the
                // archive path.
                throw new ZipException(string.Format(Localize.Me("Cannot write file to {0}"), zipFilePath));
            }            
        }


        #endregion

    }

    /// <summary>
    /// Raised by the archive helpers when an archive cannot be opened, changed or written; messages
    /// go through Localize.Me.
    /// </summary>
    [Serializable]
    public class ZipException : Exception
    {
        public ZipException(string message) : base(message)
        {

        }
        /// <summary>
        /// A constructor is needed for serialization when an exception propagates from a remoting server to the client. 
        /// </summary>
        protected ZipException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
