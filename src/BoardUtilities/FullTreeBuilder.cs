/*
 * Builds a tree of folder nodes that mirrors every folder under a root directory, leaving out any
 * folder named PinBoard in any letter case. BuildTree creates the root node with the path "\" and
 * calls CreateChild for each subfolder. CreateChild recurses depth-first and sorts siblings with
 * DirectoryInfoComparer. Children always get paths relative to the root, and no file nodes are
 * added.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace BoardUtilities
{
	public class FullTreeBuilder
	{
		public static FullSelectableDirectory BuildTree(DirectoryInfo di)
		{
			FullSelectableDirectory fsDir = new FullSelectableDirectory(di, false);
			fsDir.Name = di.Name;
			fsDir.Path = "\\"; // Root path

			DirectoryInfo[] diSubs = di.GetDirectories().Where(p => p.Name.ToUpper() != "PinBoard".ToUpper()).ToArray();
			Array.Sort(diSubs, new DirectoryInfoComparer());

			foreach (DirectoryInfo diSub in diSubs)
			{
				try
				{
					// If listing this folder or one below it throws UnauthorizedAccessException,
					// that child and its whole subtree are left out, and its siblings are still
					// added.
					fsDir.SubDirs.Add(CreateChild(diSub, false, di));
				}
				catch (UnauthorizedAccessException)
				{
				}
			}

			fsDir.IsSelectable = true;

			return fsDir;
		}

		private static FullSelectableDirectory CreateChild(DirectoryInfo di, bool saveFullPaths, DirectoryInfo root)
		{
			FullSelectableDirectory fsDir = new FullSelectableDirectory(di, saveFullPaths);
			fsDir.Name = di.Name;

			if (saveFullPaths)
				fsDir.Path = di.FullName;
			else
				GetRelPath(di, root, fsDir);

			DirectoryInfo[] diSubs = di.GetDirectories().Where(p => p.Name.ToUpper() != "PinBoard".ToUpper()).ToArray();
			Array.Sort(diSubs, new DirectoryInfoComparer());

			foreach (DirectoryInfo diSub in diSubs)
			{
				try
				{
					fsDir.SubDirs.Add(CreateChild(diSub, saveFullPaths, root));
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
			return fsDir;
		}

		private static void GetRelPath(DirectoryInfo di, DirectoryInfo root, FullSelectableDirectory fs)
		{
			// For example, root C:\Data and folder C:\Data\A\B give "\A\B", and the leading
			// backslash is then removed to give "A\B".
			fs.Path = di.FullName.Replace(root.FullName, string.Empty);

			if (fs.Path.StartsWith(@"\"))
			{
				fs.Path = fs.Path.Substring(1, fs.Path.Length - 1);
			}
		}
	}
}
