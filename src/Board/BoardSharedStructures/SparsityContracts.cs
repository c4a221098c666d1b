using BoardUtilities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace BoardSharedStructures
{
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class Sparsity
    {
        private string m_name;
        private string m_description;
        private SparseModeEnum m_sparsityType;
        private int m_maxItemNr;
        private int m_itemNr;
        /// <summary>
        /// Stored as a percentage value, not as a 0–1 fraction.
        /// </summary>
        private double m_densityPercent;

        private List<SparsityDetail> m_entities;
        private List<SparsityDetail> m_cubeVersions;

        /// <summary>
        /// Gets/sets the name for this sparsity instance
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Gets/sets the description for this sparsity
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// Gets/sets the type of sparsity
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public SparseModeEnum SparsityType
        {
            get { return m_sparsityType; }
            set { m_sparsityType = value; }
        }

        /// <summary>
        /// Gets/sets the Max Item count corresponding to this Sparsity Type
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public int MaxItemNr
        {
            get { return m_maxItemNr; }
            set { m_maxItemNr = value; }
        }

        /// <summary>
        /// Gets/sets the current Item count corresponding to this Sparsity Type
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public int ItemNr
        {
            get { return m_itemNr; }
            set { m_itemNr = value; }
        }

        /// <summary>
        /// Gets/sets the density% of this Sparsity, correspondingly to Sparsity Type
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public double DensityPercent
        {
            get { return m_densityPercent; }
            set { m_densityPercent = value; }
        }

        /// <summary>
        /// Gets string rounded for density %
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public string DensityString
        {
            get
            {
                // Math.Round uses round-half-to-even by default, so 0.125 becomes 0.12 rather than
                // 0.13. ToString uses the current culture, giving "0,12" under a comma-decimal
                // culture.
                string densityPercent = Math.Round(m_densityPercent, 2).ToString();
                return densityPercent;
            }
            // The empty setter lets serializers treat the member as writable but discards incoming
            // data, so the text is always recomputed from DensityPercent.
            private set { }
        }

        /// <summary>
        /// Gets/sets the list of entities consuming space defined by this Sparsity.
        /// Valid for XLBelt and MainBelt only!
        /// </summary>
        [DataMember]
        public List<SparsityDetail> Entities
        {
            get 
            {
                // Lists are created on first read, so Entities and CubeVersions never return null.
                if (m_entities == null)
                    m_entities = new List<SparsityDetail>();

                return m_entities; 
            }
            set { m_entities = value; }
        }

        /// <summary>
        /// Gets/sets the list of CubeVersions consuming space defined by this Sparsity.
        /// Valid for XLBelt and MainBelt only!
        /// </summary>
        [DataMember]
        public List<SparsityDetail> CubeVersions
        {
            get
            {
                if (m_cubeVersions == null)
                    m_cubeVersions = new List<SparsityDetail>();

                return m_cubeVersions;
            }
            set { m_cubeVersions = value; }
        }

        /// <summary>
        /// Gets all details that affected this sparsity
        /// </summary>
        [DataMember]
        public List<SparsityDetail> AllDetails
        {
            get
            {
                // A fresh list is built on each read: the entities, then a blank detail with empty
                // code and description as a separator, then the cube versions. Entities is never
                // null, so the separator is always present; for example, 2 entities and 1 cube
                // version give 4 items, and empty lists give 1.
                List<SparsityDetail> all = new List<SparsityDetail>();
                if (Entities != null)
                {
                    all.AddRange(Entities);
                    all.Add(new SparsityDetail(string.Empty, string.Empty));
                }
                if (CubeVersions != null)
                    all.AddRange(CubeVersions);

                return all;
            }
        }

        /// <summary>
        /// Parameterless constructor for XmlSerializer; the lists stay null until first read.
        /// </summary>
        public Sparsity()
        {
        }

        public Sparsity(string name, string description, SparseModeEnum sparsityType, int maxItemNr, int itemNr, double densityPercent)
        {
            this.Name = name;
            this.Description = description;
            this.SparsityType = sparsityType;
            this.MaxItemNr = maxItemNr;
            this.ItemNr = itemNr;
            this.DensityPercent = densityPercent;
        }

    } 

    /// <summary>
    /// Details of sparsity (maintained only for EntityCodes -maxnr = 3- and CubeVersion -maxnr = 1-: MainBelt = 5 <=> 5 besides DtlBins --> this means card total= 20 (5 + 3*dtlbins= 15)
    /// It is a POCO, nothing special
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class SparsityDetail
    {
        private string m_code;
        private string m_description;

        [DataMember]
        [XmlAttribute]
        public string Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        [DataMember]
        [XmlAttribute]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// Parameterless constructor required by XmlSerializer.
        /// </summary>
        public SparsityDetail()
        {
        }

        public SparsityDetail(string code, string description)
        {
            this.Code = code;
            this.Description = description;
        }
    } 
}
