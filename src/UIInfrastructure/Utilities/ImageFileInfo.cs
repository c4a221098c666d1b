/*
 * Static helpers that report facts about an image file path: a display label taken from its
 * extension, pixel dimensions, byte size, and the last-write time, which can be read or set. The
 * date helpers act only when URIValidator classifies the path as Local.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace BoardUtilities
{
    public static class ImageFileInfo
    {
        public static String GetFileType(String path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                String ret = String.Empty;
                // Lowercasing makes the extension match case-insensitive. An unlisted extension
                // leaves ret empty, so "b.JPG" yields "JPEG Image" while "a.tif" yields " Image".
                switch (Path.GetExtension(path.ToLower()))
                {
                    case ".bmp": ret = "Bitmap"; break;
                    case ".dib": ret = "Bitmap"; break;
                    case ".jpg": ret = "JPEG"; break;
                    case ".jpeg": ret = "JPEG"; break;
                    case ".gif": ret = "GIF"; break;
                    case ".png": ret = "PNG"; break;
                }
                return ret + " Image";
            }
            return String.Empty;
        }
        public static Int32[] GetFileWidthAndHeight(String path)
        {
            // Returns {width, height}, and a missing file gives {0, 0}.
            int[] ret = new int[2];
            if (File.Exists(path))
            {
                BitmapImage thumb = new BitmapImage();
                thumb.BeginInit();
                thumb.UriSource = new Uri(path);
                // OnLoad decodes the whole image during EndInit, so PixelWidth and PixelHeight can
                // be read straight after it.
                thumb.CacheOption = BitmapCacheOption.OnLoad;
                thumb.EndInit();
                ret[0] = thumb.PixelWidth;
                ret[1] = thumb.PixelHeight;
                return ret;
            }
            else
            {
                ret[0] = ret[1] = 0;
                return ret;
            }
        }
        public static Int64 GetFileSize(String filePath)
        {
            if (File.Exists(filePath))
            {
                FileInfo fi = new FileInfo(filePath);
                return fi.Length;
            }
            // A missing file and an empty file both report 0.
            return 0;
        }
        public static DateTime GetLastModified(String filePath)
        {
            if (URIValidator.WhatKindOfUri(filePath) == URIValidator.KindOfUri.Local)
            {
                return File.GetLastWriteTime(filePath);
            }
            return DateTime.MinValue;
        }
        public static void SetLastWriteTime(String filePath, DateTime date)
        {
            if (URIValidator.WhatKindOfUri(filePath) == URIValidator.KindOfUri.Local)
            {
                // DateTime.MinValue stands for "no date given", so the current local time is
                // written instead.
                if (date == DateTime.MinValue)
                {
                    date = DateTime.Now;
                }
                File.SetLastWriteTime(filePath, date);
            }
        }
    }
}
