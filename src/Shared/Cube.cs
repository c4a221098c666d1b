/*
 * Describes a cube as a set of numbered versions, each listing the dimension entities it is built
 * on, plus attributes such as data type, access mode and grouping, all exposed as change-notifying
 * properties for data contract and XML serialization. Most lookup methods walk Version and then
 * each version's Dimensions, comparing Dimension.EntityIdx against entity indexes. New cubes take
 * negative indexes from one static counter shared by the class. CubeVariance pairs a cube with a
 * variance mode and appends that mode's description to Extended, which ToString also returns.
 */
using BoardBaseClasses;
using BoardSilverlightSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using System.Runtime.Serialization;
using System.ComponentModel;
using BoardSharedStructures.Grouping;
using BoardSharedStructures.Security;

namespace BoardSharedStructures
{
	[DataContract(Namespace = BoardDataContractNamespace.CS)]
	[XmlRoot(Namespace = BoardDataContractNamespace.CS)]
	[KnownType(typeof(VarianceModeEnum))]
	[Serializable]
	public class Cube : BoardBindableClass, IItem, ITreeListViewItem, ICube
	{
		public Cube()
		{
			// Each new cube takes the current counter value and then moves it down, so the first
			// cube built gets -1 and the next gets -2; SetNewAvailableIdx draws from the same
			// counter.
			Idx = _count--;
			DataType = DataTypeEnum.Single;
		}

		public const int MAX_COLUMN_NUMBER = 255;

		/// <summary>
		/// Restituisce una copia del cubo con la sola versione richiesta
		/// </summary>
		/// <param name="versionNumber"></param>
		public Cube GetVersion(short versionNumber)
		{
			// Version.Contains is checked first, so the indexer is only used for a number the
			// collection reports as present; any other number ends in the localized exception
			// below.
			CubeVersion v = null;
			if (Version.Contains(versionNumber))
			{
				v = Version[versionNumber];
			}
			if (v == null)
			{
				throw new Exception(string.Format(Localize.Me("Version not found: {0}"), versionNumber));
			}
			// The clone's version collection is emptied and then given only the requested version
			// v, which is the instance taken from this cube.
			var c = Cloner.Clone(this);
			c.Version.Clear();
			c.Version.Add(v);
			return c;
		}

		/// <summary>
		/// Verifica che i due cubi abbiano le stesse entità nella prima versione
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool HasSameStructure(Cube other)
		{
			// controlliamo che le prime versioni dei cubi abbiano le stesse entità
			var tis = GetCubeEntityFirstVersionIdxs();
			// Both lists hold no duplicates, so equal counts plus every index of this cube being
			// found in the other means the two sets match regardless of order: {3, 5} and {5, 3}
			// match, {3, 5} and {3, 7} do not.
			var ist = other.GetCubeEntityFirstVersionIdxs();
			return tis.Count == ist.Count && tis.All(ist.Contains);
		}

		/// <summary>
		/// Estrae la versione di un cubo con il numero richiesto
		/// </summary>
		/// <param name="versionNumber"></param>
		/// <returns></returns>
		public CubeVersion ExtractVersion(short versionNumber)
		{
			// Same lookup as GetVersion, but it returns the version object itself rather than a
			// copy of the cube; an unknown number throws the same localized exception.
			CubeVersion v = null;
			if (Version.Contains(versionNumber))
			{
				v = Version[versionNumber];
			}
			if (v == null)
			{
				throw new Exception(string.Format(Localize.Me("Version not found: {0}"), versionNumber));
			}
			return v;
		}

		/// <summary>
		/// Returns the union of the entities indexes for all the versions
		/// </summary>
		/// <returns></returns>
		public List<int> GetCubeEntityIdxs()
		{
			// Each index appears once, in the order first met across versions and their
			// dimensions; a cube with no versions yields an empty list.
			List<int> result = new List<int>();
			foreach (CubeVersion v in Version)
			{
				foreach (Dimension D in v.Dimensions)
				{
					if (!result.Contains(D.EntityIdx))
						result.Add(D.EntityIdx);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the structure of the cube by using only the first version
		/// </summary>
		/// <returns></returns>
		public List<int> GetCubeEntityFirstVersionIdxs()
		{
			List<int> result = new List<int>();
			foreach (CubeVersion v in Version)
			{
				foreach (Dimension D in v.Dimensions)
				{
					if (!result.Contains(D.EntityIdx))
						result.Add(D.EntityIdx);
				}
				// The unconditional break stops after the first version the collection enumerates,
				// so later versions never contribute; with no versions the list is empty.
				break;
			}
			return result;
		}

		/// <summary>
		/// Return true if the cube has the entityIdx in one of its versions.
		/// </summary>
		/// <param name="entityIdx"></param>
		/// <returns></returns>
		public bool ContainsEntity(int entityIdx)
		{
			// Returns on the first dimension match in any version, with empty and protocol-bound
			// versions included, unlike ContainsActiveEntity.
			foreach (CubeVersion v in Version)
			{
				foreach (var d in v.Dimensions)
				{
					if (d.EntityIdx == entityIdx)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the cube and the first not empty version without protocol that has the entityIdx, null otherwise.
		/// </summary>
		/// <param name="entityIdx"></param>
		/// <returns></returns>
		public TypedPair<Cube, CubeVersion> ContainsActiveEntity(Int32 entityIdx)
		{
			// Versions flagged IsEmpty are skipped, and of the rest only those with ProtocolIdx 0
			// are searched; the first match returns this cube paired with the version where the
			// entity was found.
			foreach (CubeVersion v in Version.Where(x => !x.IsEmpty))
			{
				if (v.ProtocolIdx == 0) //Don't manage version with protocol active
				{
					foreach (var d in v.Dimensions)
					{
						if (d.EntityIdx == entityIdx)
							return new TypedPair<Cube, CubeVersion>(this, v);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Return the less aggregate temporal entity in all the versions
		/// </summary>
		/// <returns></returns>
		public IEntity GetLessAggregateTemporalEntity(IDataDictionary dataDictionary)
		{
			IEntity lessAggregateTempEntity = null;
			foreach (CubeVersion v in Version)
			{
				// Every dimension of the version is resolved through the data dictionary, and only
				// the first temporal entity in dimension order counts for that version.
				List<IEntity> dims = v.Dimensions.Select(dim => dataDictionary.GetEntityFromIdx(dim.EntityIdx)).ToList();
				IEntity tempEnt = dims.FirstOrDefault(ent => ent.IsTemporal);
				// A later version's temporal entity replaces the current pick only when its Idx
				// appears in the current pick's GetLessAggregateIdxs: with a pick of Idx 10 whose
				// list holds 12, a version whose temporal entity is 12 moves the pick to 12, while
				// a newcomer absent from that list leaves 10 in place.
				if (tempEnt != null && (lessAggregateTempEntity == null || lessAggregateTempEntity.GetLessAggregateIdxs().Contains(tempEnt.Idx)))
				{
					lessAggregateTempEntity = tempEnt;
				}
			}

			return lessAggregateTempEntity;
		}

		/// <summary>
		/// Shared by every Cube, CubeVariance included; the constructor and SetNewAvailableIdx each
		/// read it and then decrement it.
		/// </summary>
		private static Int32 _count = -1;
		public void SetNewAvailableIdx()
		{
			Idx = _count--;
		}

		public override string ToString()
		{
			// Shows Extended, which CubeVariance overrides to add the variance mode description.
			return Extended;
		}
		public bool IsMXC()
		{
			return DataType == DataTypeEnum.MXC;
		}
		public bool IsDate()
		{
			return DataType == DataTypeEnum.Date;
		}
		public bool IsText()
		{
			return DataType == DataTypeEnum.Text64 || DataType == DataTypeEnum.Text224;
		}
		public bool IsBinary()
		{
			// Rtf, picture, office document, PDF and custom payloads are all grouped as binary;
			// BLOBExtension is a separate property and is not consulted here.
			return DataType == DataTypeEnum.Rtf || DataType == DataTypeEnum.Picture || DataType == DataTypeEnum.Excel || DataType == DataTypeEnum.Word || DataType == DataTypeEnum.Pdf || DataType == DataTypeEnum.PowerPoint || DataType == DataTypeEnum.Custom;
		}

		public void LimitVersionsTo1()
		{
			// Nothing changes when version 1 is already the only version; otherwise every other
			// version is dropped, so {1, 2, 3} becomes {1} and {2} becomes an empty collection.
			if (Version.Count > 1 || !Version.Contains((short)1))
			{
				CubeVersion cv = null;
				if (Version.Contains((short)1))
				{
					cv = Version[(short)1];
				}
				// Version 1 is taken out before Clear so it can be added back afterwards.
				Version.Clear();
				if (cv != null)
					Version.Add(cv);
			}
		}

		/// <param name="propInfo"></param>
		public void NotifyChanged(string propInfo)
		{
			// Public entry to the base class notification, letting outside code raise a change for
			// any property name.
			NotifyPropertyChanged(propInfo);
		}

		#region Field
		private String _name;
		private string _blobExtension;
		private string _group;
		private string m_AssignedGroup;
		private int _idx;
		private bool _isExpression;
		private bool _hidden;
		private bool _trasposable;
		private bool _IsRubberCube;
		private bool _IsRubberCubeWriteEnabled;
		private DataTypeEnum _dataType;
		private string _extended;
		private CubeVersionCollection _versions;
		private int _mxcEntityIdx;
		private CubeAccessMode m_CubeAccessMode;
		private Int16 _BigDataMode;
		private CubeSparsityLevel _sparsityLevel;
		private CubeVersioningLevel _versioningLevel;
		private HashSet<VarianceModeEnum> _varianceModeList;
		private int m_AssignedPosition;
		#endregion

		#region Proprietà

		/// <summary>
		/// Non utilizzata?
		/// </summary>
		[XmlIgnore]
		[Obsolete("Campo usato da qualche parte?", true)]
		public string Category { get { return string.Empty; } set { NotifyPropertyChanged("Category"); } }

		[DataMember]
		[XmlAttribute]
		public bool IsRubberCube
		{
			get { return _IsRubberCube; }
			set { _IsRubberCube = value; NotifyPropertyChanged("IsRubberCube"); }
		}

		[DataMember]
		[XmlAttribute]
		public bool IsExpression
		{
			get { return _isExpression; }
			set { _isExpression = value; NotifyPropertyChanged("IsExpression"); }
		}

		[DataMember]
		[XmlAttribute]
		public string BLOBExtension
		{
			get { return _blobExtension; }
			set { _blobExtension = value; NotifyPropertyChanged("BLOBExtension"); }
		}

		[XmlAttribute]
		[DataMember]
		public string Group
		{
			get { return _group; }
			set { _group = value; NotifyPropertyChanged("Group"); }
		}

		[XmlAttribute]
		[DataMember]
		public bool IsRubberCubeWriteEnabled
		{
			get { return _IsRubberCubeWriteEnabled; }
			set { _IsRubberCubeWriteEnabled = value; NotifyPropertyChanged("IsRubberCubeWriteEnabled"); }
		}

		[XmlAttribute]
		[DataMember]
		public bool Trasposable
		{
			get { return _trasposable; }
			set { _trasposable = value; NotifyPropertyChanged("Trasposable"); }
		}
		[DataMember]
		[XmlAttribute]
		public bool Hidden
		{
			get { return _hidden; }
			set { _hidden = value; NotifyPropertyChanged("Hidden"); }
		}

		[DataMember]
		[XmlAttribute]
		public CubeAccessMode CubeAccessMode
		{
			get { return m_CubeAccessMode; }
			set { m_CubeAccessMode = value; NotifyPropertyChanged("CubeAccessMode"); }
		}

		[XmlIgnore]
		public bool Exclude
		{
			// Derived from CubeAccessMode, and with XmlIgnore and no DataMember it is never
			// serialized, so it always follows the stored access mode.
			get { return m_CubeAccessMode == CubeAccessMode.Exclude; }
		}

		[DataMember]
		[XmlAttribute]
		public string Name
		{
			get { return _name; }
			set { _name = value; NotifyPropertyChanged("Name"); }
		}

		[DataMember]
		[XmlAttribute]
		public int Idx
		{
			get { return _idx; }
			set { _idx = value; NotifyPropertyChanged("Idx"); }
		}

		[DataMember]
		[XmlAttribute]
		public DataTypeEnum DataType
		{
			get { return _dataType; }
			set { _dataType = value; NotifyPropertyChanged("DataType"); }
		}

		[DataMember]
		[XmlAttribute]
		public virtual string Extended
		{
			get { return _extended; }
			set { _extended = value; NotifyPropertyChanged("Extended"); }
		}

		[DataMember]
		[XmlElement]
		public Int16 BigDataMode
		{
			get { return _BigDataMode; }
			set { _BigDataMode = value; NotifyPropertyChanged("BigDataMode"); }
		}


		[DataMember]
		[XmlElement]
		public CubeSparsityLevel SparsityLevel
		{
			get { return _sparsityLevel; }
			set { _sparsityLevel = value; NotifyPropertyChanged("SparsityLevel"); }
		}

		[DataMember]
		[XmlElement]
		public CubeVersioningLevel VersioningLevel
		{
			get { return _versioningLevel; }
			set { _versioningLevel = value; NotifyPropertyChanged("VersioningLevel"); }
		}


		[DataMember]
		[XmlElement]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public HashSet<VarianceModeEnum> VarianceModeList
		{
			// The getter creates an empty set on first read, so callers never get null even after
			// null was assigned; creating it raises no change notification.
			get { if (_varianceModeList == null) { _varianceModeList = new HashSet<VarianceModeEnum>(); } return _varianceModeList; }
			set { _varianceModeList = value; NotifyPropertyChanged("VarianceModeList"); }
		}

		[DataMember]
		[XmlElement]
		public CubeVersionCollection Version
		{
			// Same lazy creation as VarianceModeList, which lets every method that walks Version
			// skip null checks.
			get { if (_versions == null) { _versions = new CubeVersionCollection(); } return _versions; }
			set { _versions = value; NotifyPropertyChanged("Version"); }
		}

		[DataMember]
		[XmlAttribute]
		public Int32 MXCEntityIdx
		{
			get { return _mxcEntityIdx; }
			set { _mxcEntityIdx = value; NotifyPropertyChanged("MXCEntityIdx"); }
		}

		[XmlAttribute]
		[DataMember]
		public int AssignedPosition
		{
			get { return m_AssignedPosition; }
			set { m_AssignedPosition = value; NotifyPropertyChanged("AssignedPosition"); }
		}

		[DataMember]
		[XmlAttribute]
		public string AssignedGroup
		{
			get { return m_AssignedGroup; }
			set { m_AssignedGroup = value; NotifyPropertyChanged("AssignedGroup"); }
		}
		#endregion

		#region IItem

		/// <summary>
		/// Check per vedere se la versione ha le righe con protocollo
		/// </summary>
		[XmlIgnore]
		public bool HasRDBVersions
		{
			get
			{
				foreach (var version in Version)
				{
					// True as soon as any version has a nonzero ProtocolIdx.
					if (version.ProtocolIdx != 0) return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Controlla se il cubo ha almeno 1 versione memory resident
		/// </summary>
		[XmlIgnore]
		public bool HasMDBVersions
		{
			get
			{
				foreach (var version in Version)
				{
					// The opposite test of HasRDBVersions, so a cube with mixed versions reports
					// true for both, and one with no versions reports false for both.
					if (version.ProtocolIdx == 0) return true;
				}
				return false;
			}
		}

		#endregion
	}


    /// <summary>
    /// cube with a variance mode.
    /// Uset to allow additional infos in cube selection if more versions
    /// </summary>
    [Serializable]
	public class CubeVariance : Cube
	{
		public CubeVariance()
		{
		}

		public CubeVariance(Cube cube, VarianceModeEnum varianceModeEnum)
		{
			// Fills this instance from the given cube through Utils.ShallowCloneToAnotherObject
			// before the variance mode is set.
			Utils.ShallowCloneToAnotherObject(cube, this);
			VarianceMode = varianceModeEnum;
		}

		private VarianceModeEnum _varianceModeEnum;

		[DataMember]
		[XmlElement]
		public VarianceModeEnum VarianceMode
		{
			get { return _varianceModeEnum; }
			// The private setter leaves the mode to be set through this class, as the constructor
			// does.
			private set { _varianceModeEnum = value; NotifyPropertyChanged("VarianceMode"); }
		}


		/// <summary>
		/// Separate from the base class's _extended field; the override below reads and writes only
		/// this one.
		/// </summary>
		private string _extended;

		[DataMember]
		[XmlElement]
		public override string Extended
		{
			// Returns the stored text followed by the mode description in parentheses, so "Sales"
			// with a mode described as X gives "Sales (X)"; ToString inherits this through
			// Extended.
			get { return _extended + " (" + VarianceMode.GetDescription() + ")"; }
			set { _extended = value; NotifyPropertyChanged("Extended"); }
		}
	}
}
