/*
 * Identifies the entities in a layout and defines when two are equal. LayoutEntity is keyed by
 * EntityIdx and Group. LayoutEntityByPage adds the current element's index and description plus a
 * drill flag, and bases its own equality on those. LayoutEntityByPageComparer offers a looser
 * equality that ignores the description, for hash-based collections. Create builds a by-page
 * entity from an ISpreadAttribute row.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable]
    [XmlInclude(typeof(LayoutEntityByPage))]
    [KnownType(typeof(LayoutEntityByPage))]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    public class LayoutEntity      {
        protected int m_EntityIdx;
        private BoardUtilities.EntityGroup m_Group;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public BoardUtilities.EntityGroup Group { get { return m_Group; } set { m_Group = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public int EntityIdx
        {
            get { return m_EntityIdx; }
            set { m_EntityIdx = value; }
        }

        public LayoutEntity()
        {
        }

         public override int GetHashCode()
        {
            // XORs the two hash codes, so equal EntityIdx and Group always give equal hashes,
            // matching Equals.
            return m_EntityIdx.GetHashCode() ^ m_Group.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any LayoutEntity, including a LayoutEntityByPage, is compared by EntityIdx and Group
            // only. Any other object falls back to reference equality.
            if (obj is LayoutEntity)
            {
                LayoutEntity c = (LayoutEntity)obj;
                return (this.EntityIdx == c.EntityIdx && this.Group == c.Group);
            }
            else
                return base.Equals(obj);
        }


        public LayoutEntity(int idx, BoardUtilities.EntityGroup grp)
        {
                Group = grp;
                EntityIdx = idx;
        }
    }


    public class LayoutEntityByPageComparer : IEqualityComparer<LayoutEntityByPage>
    {
        /// <summary>
        /// Reference-equal inputs, including two nulls, count as equal; a single null does not.
        /// </summary>
        public bool Equals(LayoutEntityByPage x, LayoutEntityByPage y)
        {
            if (Object.ReferenceEquals(x, y)) {
                return true;
            }
            
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null)) {
                return false;
            }

            // CurrentElementDescription and Group are not compared, so two entries for the same
            // entity and element are equal even when their descriptions differ.
            return x.EntityIdx == y.EntityIdx && x.CurrentElementIdx == y.CurrentElementIdx && x.IsDrillBy == y.IsDrillBy;
            
        }

        public int GetHashCode(LayoutEntityByPage entityByPage)
        {
            if (Object.ReferenceEquals(entityByPage, null))
                {
                    return 0;
                }

            // The hash ignores IsDrillBy. Entity 5 with element 7 hashes to 5 ^ 7 = 2 whether
            // IsDrillBy is true or false, yet the two compare unequal, which the equality contract
            // permits.
            int hashWrkz = entityByPage.EntityIdx;;

            return hashWrkz.GetHashCode()^entityByPage.CurrentElementIdx.GetHashCode();
        }
    }


    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class LayoutEntityByPage : LayoutEntity     {
        int m_currentElementIdx;
        string m_currentElementDescription;
        bool m_isDrillBy;

        /// <summary>
        /// Compares description, element index, entity index and drill flag, but not Group. An
        /// argument that is not a LayoutEntityByPage goes to LayoutEntity.Equals, which compares
        /// EntityIdx and Group.
        /// </summary>
        public override bool Equals(object obj)
        {
            LayoutEntityByPage lyr = obj as LayoutEntityByPage;

            if (lyr != null)
                return (m_currentElementDescription == lyr.m_currentElementDescription &&
                       m_currentElementIdx == lyr.m_currentElementIdx &&
                       m_EntityIdx == lyr.m_EntityIdx && m_isDrillBy == lyr.m_isDrillBy);


            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same four values that Equals compares; a null description contributes 0.
            return m_EntityIdx.GetHashCode() ^ m_currentElementIdx.GetHashCode() ^ (m_currentElementDescription != null ? m_currentElementDescription.GetHashCode() : 0) ^ m_isDrillBy.GetHashCode();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public int CurrentElementIdx
        {
            get { return m_currentElementIdx; }
            set { m_currentElementIdx = value; }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public string CurrentElementDescription
        {
            get { return m_currentElementDescription; }
            set { m_currentElementDescription = value; }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DataMember]
        public bool IsDrillBy
        {
            get { return m_isDrillBy; }
            set { m_isDrillBy = value; }
        }

        public LayoutEntityByPage()
            : base()
        {
        }

        /// <summary>
        /// Sets Group to ByPage, the same value Create assigns.
        /// </summary>
        public LayoutEntityByPage(int idx)
            : base(idx, BoardUtilities.EntityGroup.ByPage)
        {
        }

        /// <summary>
        /// isDrillDown becomes IsDrillBy. row must not be null, because its members are read
        /// without a check.
        /// </summary>
        public static LayoutEntityByPage Create(BoardSharedStructures.ISpreadAttribute row, bool isDrillDown)
        {
            return new LayoutEntityByPage()
            {
                CurrentElementDescription = row.ElementDescription,
                CurrentElementIdx = row.ElementIdx,
                EntityIdx = row.EntityIdx,
                Group = BoardUtilities.EntityGroup.ByPage,
                IsDrillBy = isDrillDown
            };
        }
    }
}
