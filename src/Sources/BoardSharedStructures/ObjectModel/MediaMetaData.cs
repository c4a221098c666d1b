/*
 * Describes a media file by its name and last-modified time, together with a comparer that orders
 * such records by file name. The time is kept as a long produced by DateTime.ToBinary.
 * XmlSerializer writes that long through LastModifiedBinary and ignores the DateTime view, which
 * converts on every read. A stored zero reads back as 1 January 2000.
 */
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlRootAttribute(Namespace="http://jalmenia.com/Schemas/")]
    [DataContract(Namespace="http://jalmenia.com/Schemas/")]
    public class MediaMetaDataComparer : IComparer
    {
        /// <summary>
        /// Both arguments are cast to MediaMetaData, so any other type throws InvalidCastException,
        /// and a null x or null x.FileName throws NullReferenceException. The file names are
        /// compared with String.CompareTo, which is culture-sensitive.
        /// </summary>
        public int Compare(object x, object y)
        {
            return ((MediaMetaData)x).FileName.CompareTo(((MediaMetaData)y).FileName);
        }
    }


    public class MediaMetaData
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        private string m_FileName;

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime LastModified
        {
            get 
            {
                // Zero is the default value of an unset field. Without this check, FromBinary(0)
                // would give 1 January of year 1.
                if (m_LastModified == 0)
                {
                    return new DateTime(2000, 1, 1);
                }
                return DateTime.FromBinary(m_LastModified);
            }
            // ToBinary keeps the DateTimeKind inside the long, so FromBinary brings the value back
            // with the same kind.
            set { m_LastModified = value.ToBinary(); }
        }

        private long m_LastModified;

        /// <summary>
        /// This raw form is the one that gets serialized. A long that is not a valid ToBinary
        /// result makes the LastModified getter throw when it is read.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public long LastModifiedBinary
        {
            get { return m_LastModified; }
            set { m_LastModified = value; }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances.
        /// </summary>
        public MediaMetaData(){}

        public MediaMetaData(String mediaFileName)
        {
            FileName = mediaFileName;
        }
        
        /// <summary>
        /// Returns FileName unchanged, so a record without a name yields null.
        /// </summary>
        public override string ToString()
        {
            return FileName;
        }
    }
}
