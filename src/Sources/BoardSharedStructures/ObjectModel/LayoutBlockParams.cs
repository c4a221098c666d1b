/*
 * Bindable set of values that describe one layout block: cube name, description, data type,
 * version, sizes, ratio, two flags, a message and a traffic-light status. Each setter stores the
 * value and then calls NotifyPropertyChanged with its own property name, so a bound view refreshes
 * one property at a time. No setter compares the old and new values or validates them, so
 * assigning the same value notifies again.
 */
using System;
using BoardBaseClasses;
using System.Xml.Serialization;
using BoardUtilities;
namespace BoardSharedStructures
{
    [Serializable()]
    public class LayoutBlockParams : BoardBindableClass
	{
		private CubeVersion m_CubeVersion;
		
		/// <summary>
		/// The name is stored as given; null and empty strings are accepted without a check.
		/// </summary>
		public string CubeName 
		{		
			get { return m_CubeName; }		
			set 
			{ 							
				m_CubeName = value;
				NotifyPropertyChanged("CubeName");
			}
		}
		
		private string m_CubeName;
		public DataTypeEnum DataType
		{
			get { return m_DataType; }
			set 
			{
				m_DataType = value; 
				NotifyPropertyChanged("DataType");
			}
		}
		
		private DataTypeEnum m_DataType;
		public CubeVersion CubeVersion 
		{		
			get { return m_CubeVersion; }		
			set 
			{ 							
				m_CubeVersion = value;
				NotifyPropertyChanged("CubeVersion");
			}
		}
		private LayoutAnalysisTrafficLight m_LayoutBlockTrafficLight;
		
		/// <summary>
		/// Size, SizeSelected and Ratio are longs with no range check. Ratio therefore holds whole
		/// numbers only.
		/// </summary>
		private long m_Size;
		private long m_SizeSelected;
		private long m_Ratio;
		
		private bool m_Logic;
		/// <summary>
		/// Histogram is a byte, so it can only hold values from 0 to 255.
		/// </summary>
		private byte m_Histogram;
		private string m_CubeDescription;
		private string m_Message;
		
		public LayoutAnalysisTrafficLight LayoutBlockTrafficLight
		{
			get
			{
				return m_LayoutBlockTrafficLight;
			}
			set
			{
				m_LayoutBlockTrafficLight = value;
				NotifyPropertyChanged("LayoutBlockTrafficLight");
			}
		}
		
		
		
		public long Size 
		{		
			get { return m_Size; }		
			set 
			{ 							
				m_Size = value;
				NotifyPropertyChanged("Size");
			}
		}
		
		public long SizeSelected 
		{		
			get { return m_SizeSelected; }		
			set 
			{ 							
				m_SizeSelected = value;
				NotifyPropertyChanged("SizeSelected");
			}
		}
		
		public long Ratio 
		{		
			get { return m_Ratio; }		
			set 
			{ 							
				m_Ratio = value;
				NotifyPropertyChanged("Ratio");
			}
		}
		
		
		
		public bool Logic 
		{		
			get { return m_Logic; }		
			set 
			{ 							
				m_Logic = value;
				NotifyPropertyChanged("Logic");
			}
		}
		
		public byte Histogram 
		{		
			get { return m_Histogram; }		
			set 
			{ 							
				m_Histogram = value;
				NotifyPropertyChanged("Histogram");
			}
		}
		
		public string CubeDescription 
		{		
			get { return m_CubeDescription; }		
			set 
			{ 							
				m_CubeDescription = value;
				NotifyPropertyChanged("CubeDescription");
			}
		}
		
		public string Message 
		{		
			get { return m_Message; }		
			set 
			{ 							
				m_Message = value;
				NotifyPropertyChanged("Message");
			}
		}
		
		/// <summary>
		/// The value is set through the property rather than the field, so construction already
		/// raises one LayoutBlockTrafficLight notification. A new block therefore starts at
		/// NotInfoCube, not at the enum's default.
		/// </summary>
		public LayoutBlockParams()
		{
			LayoutBlockTrafficLight = LayoutAnalysisTrafficLight.NotInfoCube;
		}
	}
}
