using System.ComponentModel;

using BoardUtilities;

namespace BoardSharedStructures
{
	/// <summary>
	/// Parameters of the Excel add-in which are stored to XML file: excel_config.xml
	/// </summary>
	public class ExcelSettings : BoardSettings
	{
		static ExcelSettings _default;

		LoggingLevelEnum m_LoggingLevel = LoggingLevelEnum.None;

		public static ExcelSettings Default { get { return _default ?? (_default = (ExcelSettings)Load(typeof(ExcelSettings), FilePath)); } }

		public static string FilePath { get { return BasePathWithDirectoryCheck() + @"\excel_config.xml"; } }

		protected override string OpeningComment { get { return "Board Excel add-in settings."; } }

		/// <summary>
		/// How much the add-in writes to its trace file.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LoggingLevelEnum LoggingLevel { get { return m_LoggingLevel; } set { m_LoggingLevel = value; NotifyPropertyChanged("LoggingLevel"); } }
	}
}
