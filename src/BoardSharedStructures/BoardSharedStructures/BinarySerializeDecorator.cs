/*
 * Wraps SerializationHelper's binary file methods and directory listing so that an IOException
 * surfaces as a BoardServerException. Loading needs the file to exist and reports PathNotFound
 * otherwise. Both listing methods return an empty list for a missing directory instead of failing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardSharedStructures;

namespace BoardUtilities
{
	public static class BinarySerializeDecorator
	{
		public static void SaveToPath<T>(string path, T t)
		{
			try
			{
				SerializationHelper.SerializeToBinaryFile(t, path);
			}
			catch (IOException ex)
			{
				throw new BoardServerException(ex);
			}
		}

		public static T LoadFromPath<T>(string path)
		{
			try
			{
				if (File.Exists(path))
					return (T) SerializationHelper.DeserializeFromBinaryFile(path);
				throw new BoardServerException(BoardErrorCodes.PathNotFound);
			}
			catch (IOException ex)
			{
				throw new BoardServerException(ex);
			}
		}

		public static List<string> LoadFileList(string basePath, string extension)
		{
			try
			{
				// The extension argument is used as a search pattern, so it needs a wildcard such
				// as *.bin to match more than one exact file name.
				return Directory.Exists(basePath) ? Directory.GetFiles(basePath, extension).ToList() : new List<string>();
			}
			catch (IOException ex)
			{
				throw new BoardServerException(ex);
			}
		}

		public static List<string> LoadFileListWithoutExtension(string basePath, string extension)
		{
			try
			{
				// Folder and extension are stripped, so a match such as data/a.bin yields a.
				return Directory.Exists(basePath) ? new List<string>(Directory.GetFiles(basePath, extension)).Select(Path.GetFileNameWithoutExtension).ToList() : new List<string>();
			}
			catch (IOException ex)
			{
				throw new BoardServerException(ex);
			}
		}
	}
}
