using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System;

using BoardUtilities.Globalization;

namespace BoardUtilities
{
    /// <summary>
    /// Used to represent a list of local drives.
    /// </summary>
    public class LocalDrives
    {
        /// <summary>
        /// Returns the list of available drives on the local machine.
        /// </summary>
        public ReadOnlyCollection<SelectableDirectory> Drives
        {
            get { return _drives; }
        }

        /// <summary>
        /// Determines the list of all local drives.
        /// </summary>
        public LocalDrives()
        {
            // The drive list is a snapshot taken once. Drives that are not ready, such as an empty
            // optical drive, and drives with an unknown type or no root are left out.
            var list = new System.Collections.Generic.List<SelectableDirectory>();
            var drives = DriveInfo.GetDrives();

            foreach (var drive in drives)
            {
                if (drive.IsReady && drive.DriveType != DriveType.Unknown &&
                    drive.DriveType != DriveType.NoRootDirectory)
                {
                    list.Add(new SelectableDirectory(drive));
                }
            }

            _drives = new ReadOnlyCollection<SelectableDirectory>(list);
        }

        // Data...
        ReadOnlyCollection<SelectableDirectory> _drives;
    }




    /// <summary>
    /// Represents a class that wraps the <see cref="System.IO.DirectoryInfo"/>,
    /// <see cref="System.IO.DriveInfo"/> and <see cref="System.IO.FileInfo"/> classes.
    /// </summary>
    /// <remarks>
    /// This class raises a property notification for SubDirectories when a drive
    /// is populated through <see cref="PopulateDrive()"/>.
    /// </remarks>
    public class SelectableDirectory : ISelectableDirectory, INotifyPropertyChanged
    {
        /// <summary>
        /// An instance is in one of three modes. A file has _fi and _isFile set. A drive has
        /// _driveInfo and _isDrive set, with _di filled from its root on first enumeration. A plain
        /// directory has only _di set.
        /// </summary>
        DirectoryInfo _di;
        Collection<ISelectableDirectory> _directories;
        ReadOnlyCollection<ISelectableDirectory> _roCache;
        readonly bool _isDrive;
        bool _driveCanBeAccessed;
        readonly DriveType _driveType;
        readonly DriveInfo _driveInfo;
        private readonly FileInfo _fi;
        private readonly bool _isFile;

        /// <summary>
        /// <see cref="ISelectableDirectory.Name"/>
        /// </summary>
        public string Name
        {
            get
            {
                if (_isDrive)
                {
                    string name = _driveInfo.Name;
                    // Drive names end in a separator, which is removed for display, so "C:\" on a
                    // fixed disk shows as "Local Disk (C:)".
                    name = (name.EndsWith("\\") ? name.Substring(0, name.Length - 1) : name);
                    switch (_driveType)
                    {
                        case DriveType.CDRom:
                            return string.Format(Localize.Me("CD Drive ({0})"), name);
                        case DriveType.Fixed:
                            return string.Format(Localize.Me("Local Disk ({0})"), name);
                        case DriveType.Network:
                            return string.Format(Localize.Me("Network Drive ({0})"), name);
                        case DriveType.NoRootDirectory:
                            return string.Format(Localize.Me("Invalid Drive ({0})"), name);
                        case DriveType.Ram:
                            return string.Format(Localize.Me("RAM Drive ({0})"), name);
                        case DriveType.Removable:
                            return string.Format(Localize.Me("Removable Disk ({0})"), name);
                        case DriveType.Unknown:
                            return string.Format(Localize.Me("Generic Drive ({0})"), name);
                        default:
                            return string.Format(Localize.Me("Unknown Drive ({0})"), name);
                    }
                }
                if (_isFile)
                {
                    return _fi.Name;
                }
                return _di.Name;
            }
        }

        /// <summary>
        /// <see cref="ISelectableDirectory.Path"/>
        /// </summary>
        public string Path
        {
            get 
            {
                if (_isFile)
                {
                    return _fi.FullName;
                }

                // Before its children are first read, a drive has no _di, so its path is the drive
                // name such as "C:\". Afterwards it is the root directory's full name.
                if (IsDrive && _di == null)
                {
                    return _driveInfo.Name;
                }
                return _di.FullName;
            }
        }

        /// <summary>
        /// <see cref="ISelectableDirectory.IsDrive"/>
        /// </summary>
        public bool IsDrive
        {
            get { return _isDrive; }
        }

        public bool IsFile
        {
            get { return _isFile; }
        }

        public bool IsSelectable
        {
            get { return _isSelectable; }
        }

        /// <summary>
        /// <see cref="ISelectableDirectory.SubDirectories"/>
        /// </summary>
        public ReadOnlyCollection<ISelectableDirectory> SubDirectories
        {
            get
            {
                // If this is a file then it cannot have sub-directories...
                if (IsFile)
                {
                    return null;
                }

                // Go back if the drive isn't populated...
                if (IsDrive && !_driveCanBeAccessed)
                {
                    // Until PopulateDrive runs, a drive reports a single placeholder child so a
                    // tree view can offer to expand it without touching the disk. This list is
                    // built fresh on each call and never cached.
                    var placeHolder = new System.Collections.Generic.List<ISelectableDirectory>{new PlaceHolderSelectableDirectory()};
                    return new ReadOnlyCollection<ISelectableDirectory>(placeHolder);
                }

                // Don't go get files and folders if the drive isn't ready...
                if (IsDrive && !_driveInfo.IsReady)
                {
                    // A drive that is not ready yields null and leaves _directories unset, so a
                    // later read tries again.
                    return null;
                }

                // Go get sub folders...
                if (IsDrive && (_di == null))
                {
                    _di = _driveInfo.RootDirectory;
                }

                // Children are read once and kept, so later changes on disk are not picked up by
                // this instance.
                if (_directories == null)
                {
                    _directories = new Collection<ISelectableDirectory>();
                    // _directories is assigned before the try. If enumeration fails partway, the
                    // node keeps whatever was already added and is never read again. Exceptions
                    // other than UnauthorizedAccessException still propagate.
                    try
                    {
                        var dirs = _di.GetDirectories();

                        // Filter out the PinBoard directory which lives for the web-server inside of C:\users\default\pinboard.
                        dirs = dirs.Where(p => p.Name.ToUpper() != "PinBoard".ToUpper()).ToArray();


                        Array.Sort( dirs, new DirectoryInfoComparer() );
                        for( int i=0;i<dirs.Length; i++ )
                        {
                            var pdi = dirs [i];
                            var newItem = new SelectableDirectory(pdi);
                            _directories.Add(newItem);
                        }

                        // Only .cpsx files are listed. They are sorted and always come after all
                        // sub-directories.
                        var files = _di.GetFiles("*.cpsx");
                        Array.Sort(files, new FileInfoComparer());
                        for (int i = 0; i < files.Length; i++)
                        {
                            var pfi = files[i];
                            var newItem = new SelectableDirectory(pfi);
                            _directories.Add(newItem);
                        }



                    }
                    catch (UnauthorizedAccessException)
                    {
                        // No need to handle this, we will just return an empty collection
                    }
                }

                if (_roCache == null)
                {
                    // The read-only wrapper is a view over _directories, created once and reused.
                    _roCache = new ReadOnlyCollection<ISelectableDirectory>(_directories);
                }

                return _roCache;
            }
        }

        private bool _isSelectable = true;

        /// <summary>
        /// Creates a new instance of the <see cref="SelectableDirectory"/>
        /// class.
        /// </summary>
        /// <param name="path">Path to create directory wrapper for</param>
        public SelectableDirectory(string path)
            : this(new DirectoryInfo(path))
        {
        }

        /// <summary>
        /// A file-liket object.
        /// </summary>
        /// <param name="fi"></param>
        public SelectableDirectory(FileInfo fi)
        {
            // A file entry leaves _isDrive false and _di null. SubDirectories returns null for it
            // before touching _di.
            _fi = fi;
            _isFile = true;
        }

        /// <summary>
        /// Creates a directory object that exposes the underlying <see cref="DirectoryInfo"/>.
        /// </summary>
        /// <param name="di"></param>
        public SelectableDirectory(DirectoryInfo di)
        {
            _di = di;
        }

        /// <summary>
        /// Creates a drive object that exposes a <see cref="DriveInfo"/>.
        /// </summary>
        /// <param name="di"></param>
        public SelectableDirectory(DriveInfo di)
        {
            // _driveCanBeAccessed starts false, so SubDirectories returns the placeholder until
            // PopulateDrive is called.
            _driveInfo = di;
            _di = null;
            _driveCanBeAccessed = false;
            _isDrive = true;
            _driveType = di.DriveType;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SelectableDirectory"/>
        /// </summary>
        protected SelectableDirectory()
            : this(@"C:\")
        {
        }

        /// <summary>
        /// One-way switch that applies to drives only, so repeat calls and calls on directories or
        /// files do nothing. The notification makes bound views re-read SubDirectories and drop the
        /// placeholder.
        /// </summary>
        public void PopulateDrive()
        {
            if (!IsDrive || _driveCanBeAccessed)
                return;

            _driveCanBeAccessed = true;
            NotifyPropertyChanged("SubDirectories");
        }

        /// <summary>
        /// <see cref="Object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            if (IsFile)
            {
                return _fi.FullName;
            }

            if (IsDrive)
            {
                // For a drive, ToString returns the display name, not the path.
                return Name;
            }

            return _di.FullName;
        }

        /// <summary>
        /// <see cref="INotifyPropertyChanged.PropertyChanged"/>
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Notifies of property by name the property.
        /// </summary>
        /// <param name="propName"></param>
        public void NotifyPropertyChanged( string propName )
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }



    /// <summary>
    /// A placeholder for the loading folder.
    /// </summary>
    public class PlaceHolderSelectableDirectory : ISelectableDirectory
    {
        /// <summary>
        /// <see cref="ISelectableDirectory.Name"/>
        /// </summary>
        public string Name
        {
            get { return Localize.Me("Loading..."); }
        }

        /// <summary>
        /// <see cref="ISelectableDirectory.Path"/>
        /// </summary>
        public string Path
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// <see cref="ISelectableDirectory.IsDrive"/>
        /// </summary>
        public bool IsDrive
        {
            get { return false; }
        }

        public bool IsFile
        {
            // Reports itself as a file that cannot be selected, so views treat it as a leaf with
            // no children.
            get { return true; }
        }

        public bool IsSelectable
        {
            get { return false; }
        }

        /// <summary>
        /// <see cref="ISelectableDirectory.SubDirectories"/>
        /// </summary>
        public ReadOnlyCollection<ISelectableDirectory> SubDirectories
        {
            get { return null; }
        }
    }
}
