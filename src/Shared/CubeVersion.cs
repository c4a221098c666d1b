/*
 * Models one version of a cube as a version number plus a list of Dimension entries, each naming
 * an entity index and whether it is sparse, along with storage flags and sizes. CubeVersion raises
 * change notifications on every setter, while Dimension is a plain serializable holder. Equality
 * for both types is structural: versions compare only their dimension sets, ignoring order,
 * version number and the other flags.
 */
using BoardBaseClasses;

using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System;

namespace BoardSharedStructures
{
	/// <summary>
	/// Versione del cubo
	/// </summary>
	[DataContract(Namespace = BoardDataContractNamespace.CS)]
	[XmlRoot(Namespace = BoardDataContractNamespace.CS)]
	[Serializable]
	[KnownType(typeof(Dimension))]
	public class CubeVersion : BoardBindableClass, IEquatable<CubeVersion>
	{
		public CubeVersion()
		{
		}

		public CubeVersion(Int16 versionNumber)
		{
			VersionNumber = versionNumber;
		}

		private Int16 _versionNumber;

		[DataMember]
		[XmlAttribute]
		public Int16 VersionNumber
		{
			get { return _versionNumber; }
			set { _versionNumber = value; NotifyPropertyChanged("VersionNumber"); }
		}

		private List<Dimension> _dimensions;
		[DataMember]
		[XmlElement]
		public List<Dimension> Dimensions
		{
			// Created empty on first read, so Equals and the Cube lookups can walk Dimensions
			// without null checks.
			get { if (_dimensions == null) _dimensions = new List<Dimension>(); return _dimensions; }
			set { _dimensions = value; NotifyPropertyChanged("Dimensions"); }
		}


		private int _protocolIdx;
		/// <summary>
		/// Non necessario, per il server. Se si crea una versione, viene utilizzato il valore di default = 0
		/// </summary>
		[DataMember]
		[XmlAttribute]
		public int ProtocolIdx
		{
			// Cube treats 0 as no protocol: such versions count for HasMDBVersions and
			// ContainsActiveEntity, nonzero ones for HasRDBVersions.
			get { return _protocolIdx; }
			set { _protocolIdx = value; NotifyPropertyChanged("ProtocolIdx"); }
		}

		private bool _isEmpty;
		[DataMember]
		[XmlAttribute]
		public bool IsEmpty
		{
			get { return _isEmpty; }
			set { _isEmpty = value; NotifyPropertyChanged("IsEmpty"); }
		}

		/// <summary>
		/// Informazione non utilizzata ne calcolata
		/// </summary>
		private long _size;
		[DataMember]
		[XmlAttribute]
		public long Size
		{
			get { return _size; }
			set { _size = value; NotifyPropertyChanged("Size"); }
		}
		
		/// <summary>
		/// Informazione non utilizzata ne calcolata
		/// </summary>
		private double _SizeLog;
		[DataMember]
		[XmlAttribute]
		public double SizeLog
		{
			get { return _SizeLog; }
			set { _SizeLog = value; NotifyPropertyChanged("SizeLog"); }
		}

		private bool _inRAM;
		[DataMember]
		[XmlAttribute]
		public bool InRAM
		{
			get { return _inRAM; }
			set { _inRAM = value; NotifyPropertyChanged("InRAM"); }
		}

		private EngineBit _engineBit;
        /// <summary>
        /// Bit Engine
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public EngineBit EngineBit
		{
			get { return _engineBit; }
			set { _engineBit = value; NotifyPropertyChanged("EngineBit"); }
		}

		#region IEquatable<CubeVersion> Members

		public bool Equals(CubeVersion other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (other == null) return false;
			// Counts must match, then each of the other version's dimensions must equal some
			// dimension here on both EntityIdx and IsSparse; order is ignored, so [(4, sparse),
			// (7, dense)] equals [(7, dense), (4, sparse)], but turning 4 dense on one side breaks
			// the match.
			if (Dimensions.Count != other.Dimensions.Count)
				return false;
			foreach (Dimension d2 in other.Dimensions)
			{
				bool found = false;
				foreach (Dimension d1 in Dimensions)
				{
					if (d2.EntityIdx.Equals(d1.EntityIdx) && d2.IsSparse == d1.IsSparse)
					{
						found = true;
						break;
					}
				}
				if (!found)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Override di ToString
		/// </summary>
		public override string ToString()
		{
			// Invariant culture keeps the number's text the same on every locale.
			return VersionNumber.ToString(CultureInfo.InvariantCulture);
		}

		#endregion
	}

	/// <summary>
	/// Dimensione del cubo
	/// </summary>
	[Serializable]
	[DataContract(Namespace = BoardDataContractNamespace.CS)]
	[XmlRoot(Namespace = BoardDataContractNamespace.CS)]
	public class Dimension : IEquatable<Dimension>
	{
		/// <summary>
		/// Setters raise no notifications, since Dimension does not derive from BoardBindableClass.
		/// </summary>
		private int _entityIdx;
		[DataMember]
		[XmlAttribute]
		public int EntityIdx
		{
			get { return _entityIdx; }
			set { _entityIdx = value; }
		}

		private bool _isSparse;
		[XmlAttribute]
		[DataMember]
		public bool IsSparse
		{
			get { return _isSparse; }
			set { _isSparse = value; }
		}
		#region IEquatable<Dimension> Members

		public bool Equals(Dimension other)
		{
			Dimension d = other;
			if (ReferenceEquals(this, other)) return true;
			if (other == null) return false;
			// Matches on entity index and sparsity, the same pair CubeVersion.Equals compares.
			return d.EntityIdx == EntityIdx && d.IsSparse == IsSparse;
		}

		#endregion
	}
}
