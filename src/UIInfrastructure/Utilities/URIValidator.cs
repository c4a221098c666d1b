/*
 * Classifies a path string as a web image URL, an existing local file, or invalid. Checks run in
 * order on the lowercased string. First come http URLs with an image extension, then file URIs
 * with an image extension that point to an existing file. Last come drive-letter paths with an
 * image extension, a GUID-named file, or any existing file.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;

namespace BoardUtilities
{
    public static class URIValidator
    {
        public enum KindOfUri
        {
            Web, Local, Invalid
        }
        /// <summary>
        /// Accepts the 8-4-4-4-12 hex GUID layout, and an opening or closing brace may each appear
        /// on its own.
        /// </summary>
        private static bool CheckGuid(string guidString)
        {
            Regex isGuid = new Regex(@"^(\{){0,1}[0-9a-fA-F]{8}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{12}(\}){0,1}$",
                RegexOptions.Compiled);

            return isGuid.IsMatch(guidString);
        }
        /// <summary>
        /// Checks if the path is an image path or not
        /// If it is a local path then it has to tell whether it exists or not else returns Invalid
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static KindOfUri WhatKindOfUri(String s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                s = s.ToLower();
                // An http URL with an image extension returns Web without anything being fetched.
                // Any other http string falls through the later checks and ends as Invalid, and
                // https strings are never Web.
                if (s.StartsWith("http://"))
                {
                    if (s.EndsWith(".bmp") || s.EndsWith(".dib") || s.EndsWith(".jpg") || s.EndsWith(".jpeg") || s.EndsWith(".gif") || s.EndsWith(".png"))
                    {
                        try
                        {
                            Uri u = new Uri(s);
                            return KindOfUri.Web;
                        }
                        catch
                        {
                            return KindOfUri.Invalid;
                        }
                    }
                }
                if (s.Length > 11 && s.StartsWith("file://"))
                {
                    if (s.EndsWith(".bmp") || s.EndsWith(".dib") || s.EndsWith(".jpg") || s.EndsWith(".jpeg") || s.EndsWith(".gif") || s.EndsWith(".png"))
                    {
                        try
                        {
                            Uri u = new Uri(s);
                            // The URI path is URL-decoded so escapes such as %20 become real
                            // characters before the file check. A missing file falls through to
                            // the later checks instead of returning at once.
                            FileInfo fi = new FileInfo(HttpUtility.UrlDecode(u.AbsolutePath));
                            if (fi.Exists)
                                return KindOfUri.Local;
                        }
                        catch
                        {
                            return KindOfUri.Invalid;
                        }
                    }
                }
                if (s.Length > 3)
                {
                    // The characters at index 1 and 2 must be a colon and a backslash, as in
                    // c:\pics\a.png.
                    String sub = s.Substring(1, 2);
                    if (sub == ":\\")
                    {
                        if (s.EndsWith(".bmp") || s.EndsWith(".dib") || s.EndsWith(".jpg") || s.EndsWith(".jpeg") || s.EndsWith(".gif") || s.EndsWith(".png"))
                        {
                            try
                            {
                                FileInfo fi = new FileInfo(s);
                                if (fi.Exists)
                                    return KindOfUri.Local;
                            }
                            catch
                            {
                                return KindOfUri.Invalid;
                            }
                        }
                    }
                    // A drive path longer than 30 characters whose file name, minus any extension,
                    // is a GUID returns Local without checking that the file exists. Other drive
                    // paths return Local only when the file exists.
                    if (s.Length > 30 && sub == ":\\" && CheckGuid(Path.GetFileNameWithoutExtension(s)))
                    {
                        return KindOfUri.Local; // Used for temp images that have no extension
                    }
                    else if (sub == ":\\" && File.Exists(s)) // Any file
                    {
                        return KindOfUri.Local;
                    }
                }
            }
            return KindOfUri.Invalid;
        }
    }
}
