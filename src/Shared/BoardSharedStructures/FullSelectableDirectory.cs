/*
 * A serializable tree node that stands for a folder, drive or capsule file, with a name, a path
 * and a lazily created list of children. File nodes return null from both SubDirs and
 * SubDirectories, which stops the recursive walks in GetFiles, GetFolders and DeleteBoardCapsules.
 * Depending on the saveFullPaths flag passed by the builders, a path is either full or relative to
 * a root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardSharedStructures.Security;

namespace BoardUtilities
{
    [DataContract(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class FullSelectableDirectory : ISelectableDirectory
    {
        public FullSelectableDirectory()
        {
        }

        public FullSelectableDirectory(DirectoryInfo path)
            : this(path, false)
        {
        }

        /// <summary>
        /// With saveFullPaths false, Path starts empty and the builders assign the relative path
        /// afterwards; Name is not set here.
        /// </summary>
        public FullSelectableDirectory(DirectoryInfo di, bool saveFullPaths)
        {
            Path = saveFullPaths ? di.FullName : string.Empty;
        }

        public FullSelectableDirectory(FileInfo fi, bool saveFullPaths, DirectoryInfo root)
        {
            IsFile = true;
            Name = fi.Name;
            if (saveFullPaths)
                Path = fi.FullName;
            else
            {
                // For example, root C:\Caps and file C:\Caps\A\x.bcps give "\A\x.bcps", and the
                // leading backslash is removed to give "A\x.bcps".
                Path = fi.FullName.Replace(root.FullName, string.Empty);
                if (Path.StartsWith(@"\"))
                {
                    Path = Path.Substring(1, Path.Length - 1);
                }
            }
        }
        [DataMember]
        public string Name { get { return _name; } set { _name = value; } }

        [DataMember]
        public string Path { get { return _path; } set { _path = value; } }

        private string _name;

        private string _path;

        private bool _isDrive;

        private List<ISelectableDirectory> _subDirs;

        private bool _isFile;

        public override string ToString()
        {
            // This can return null for a node made with the parameterless constructor whose Path
            // was never set.
            return Path;
        }
        private BoardSecurityProfile _securityProfile;

        /// <summary>
        /// Collects file paths depth-first in child order; folder nodes add nothing themselves and
        /// only pass the walk down.
        /// </summary>
        private void GetFiles(List<string> files, ISelectableDirectory dir)
        {
            if (dir.SubDirectories != null && dir.SubDirectories.Count > 0)
            {
                foreach (ISelectableDirectory sd in dir.SubDirectories)
                {
                    if (sd.IsFile)
                        files.Add(sd.Path);
                    else
                        this.GetFiles(files, sd);
                }
            }
        }

        /// <summary>
        /// For example, a root with children [A containing A\x.cpsx, y.bcps] returns ["A\x.cpsx",
        /// "y.bcps"].
        /// </summary>
        public List<string> GetFiles()
        {
            List<string> files = new List<string>();
            if (this.SubDirs != null && this.SubDirs.Count > 0)
            {
                foreach (ISelectableDirectory dir in SubDirs)
                {
                    if (dir.IsFile)
                        files.Add(dir.Path);
                    else
                        this.GetFiles(files, dir);
                }
            }
            return files;
        }

        private void GetFolders(List<string> folders, ISelectableDirectory dir)
        {
            if (dir.SubDirectories != null && dir.SubDirectories.Count > 0)
            {
                foreach (ISelectableDirectory sd in dir.SubDirectories)
                {
                    if (!sd.IsFile)
                        folders.Add(sd.Path);
                    // Recursing into a file node adds nothing, because its SubDirectories is null.
                    this.GetFolders(folders, sd);
                }
            }
        }

        /// <summary>
        /// Returns folder paths in pre-order, each folder before its descendants, at every depth
        /// below this node; this node's own path is not included.
        /// </summary>
        public List<string> GetFolders()
        {
            List<string> folders = new List<string>();
            if (this.SubDirs != null && this.SubDirs.Count > 0)
            {
                foreach (ISelectableDirectory dir in SubDirs)
                {
                    if (!dir.IsFile)
                        folders.Add(dir.Path);
                    this.GetFolders(folders, dir);
                }
            }
            return folders;
        }

        public FullSelectableDirectory DeleteBoardCapsules()
        {
            if (_subDirs != null)
            {
                // Removes only .bcps file nodes, with a case-sensitive extension comparison, and
                // keeps .cpsx files.
                _subDirs.RemoveAll(subDir => subDir.IsFile && System.IO.Path.GetExtension(subDir.Path) == ".bcps");
                // Recurses into drive and folder children; the result is copied with ToList before
                // ForEach runs. Returns this so calls can be chained.
                _subDirs.OfType<FullSelectableDirectory>().Where(subDir => subDir.IsDrive || !subDir.IsFile).ToList().ForEach(dir => dir.DeleteBoardCapsules());
            }
            return this;
        }
        [DataMember]
        public bool IsDrive { get { return _isDrive; } set { _isDrive = value; } }

        [DataMember]
        public bool IsFile { get { return _isFile; } set { this._isFile = value; } }

        /// <summary>
        /// Nodes are selectable by default, and the builders clear this flag where they decide a
        /// node cannot be selected.
        /// </summary>
        private bool _isSelectable = true;
        [DataMember]
        public bool IsSelectable { get { return _isSelectable; } set { _isSelectable = value; } }

        /// <summary>
        /// A read-only view over the same list, or null when no list exists yet; unlike SubDirs it
        /// never creates one, and XML serialization uses only SubDirs.
        /// </summary>
        [XmlIgnore]
        public ReadOnlyCollection<ISelectableDirectory> SubDirectories
        {
            get
            {
                if (IsFile)
                {
                    return null;
                }
                return _subDirs != null ? new ReadOnlyCollection<ISelectableDirectory>(_subDirs) : null;
            }
        }
        [DataMember]
        public List<ISelectableDirectory> SubDirs
        {
            get
            {
                if (IsFile)
                {
                    return null;
                }
                // Creates the list on first access, so a builder can add children to a new folder
                // node through SubDirs straight away.
                return _subDirs ?? (_subDirs = new List<ISelectableDirectory>());
            }
            set
            { _subDirs = value; }
        }
    }
}
