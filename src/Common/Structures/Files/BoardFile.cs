/*
 * Wraps a file path and derives the bare file name from it. Equality, hashing and display all use
 * only that file name, so two BoardFile objects pointing to the same name in different folders
 * count as equal.
 */
using System;
using System.IO;

namespace BoardSharedStructures
{
    #region File Definition
    [Serializable()]
    [System.Xml.Serialization.XmlInclude(typeof(DataReaderFile))]
    [System.Runtime.Serialization.KnownType(typeof(DataReaderFile))]
    [System.Xml.Serialization.XmlRoot(Namespace = @"http://vendor.example/Schemas/")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = @"http://vendor.example/Schemas/")]
    public class BoardFile
    {
        /// <summary>
        /// The only state. FileName, FileNameWithoutExtension, Equals, GetHashCode and ToString are
        /// all computed from it on each call.
        /// </summary>
        private string _path;

        public string FileName
        {
            get
            {
                return System.IO.Path.GetFileName(_path);
            }
        }

        public string FileNameWithoutExtension
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(_path);
            }
        }

        /// <summary>
        /// The path of the file
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public BoardFile()
        {
        }

        /// <summary>
        /// When obj is a BoardFile with a path, the two are equal if their file names match:
        /// "a\x.txt" equals "b\x.txt". When the other has no path, or obj is not a BoardFile,
        /// reference equality from object decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is BoardFile)
            {
                BoardFile other = (BoardFile)obj;

                if (string.IsNullOrEmpty(other.Path))
                {
                    return base.Equals(obj);
                }

                return other.FileName.Equals(FileName);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Hashes the file name so equal names give equal hashes; with no path it falls back to the
        /// identity hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(_path))
            {
                return base.GetHashCode();
            }

            return FileName.GetHashCode();
        }



        /// <summary>
        /// Returns null when no path is set, since Path.GetFileName returns null for null.
        /// </summary>
        public override string ToString()
        {
            return FileName;
        }
    }
    #endregion
}
