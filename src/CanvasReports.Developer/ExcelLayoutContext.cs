/*
 * Holds the per-range state that the Excel add-in keeps for one rendered layout: its named range,
 * spread metadata, mode flags and formatting options. ExcelLayoutContext is serializable, and
 * ExcelLayoutContextBinder maps assembly and type names on deserialization so that stored contexts
 * resolve to types in BoardSharedStructures.
 */
using System;
using System.Runtime.Serialization;
using Board.Reporting.Excel;

namespace BoardSharedStructures
{
    public class ExcelLayoutContextBinder : SerializationBinder
    {
        /// <summary>
        /// The replacements are chained: a name using ExcelUtilities is first rewritten to
        /// BoardClientLibrary, and the second pair then rewrites that result to
        /// BoardSharedStructures. Both therefore end at the same assembly. The surrounding ", "
        /// separators limit matches to whole assembly segments of the names.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            //convert back to BoardSharedStructures
            typeName = typeName.Replace(", ExcelUtilities, ", ", BoardClientLibrary, ");
            assemblyName = assemblyName.Replace("ExcelUtilities, ", "BoardClientLibrary, ");

            typeName = typeName.Replace(", BoardClientLibrary, ", ", BoardSharedStructures, ");
            assemblyName = assemblyName.Replace("BoardClientLibrary, ", "BoardSharedStructures, ");

            // Namespace prefixes are rewritten separately, because the steps above touch only the
            // assembly part of the names.
            typeName = typeName.Replace("BoardExcelUtilities.", "BoardSharedStructures.");

            // The type and assembly are rejoined into an assembly-qualified name; when no matching
            // type is found, Type.GetType returns null.
            Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));

            return type;
        }
    }

    [Serializable]
    public class ExcelLayoutContext
    {
        private NamedRange m_namedRange;
        private ExcelSpreadMetaData m_spreadMetaData;
        private bool m_pivotTableMode;
        private string m_databaseName;
        private FormatOptions m_formatOptions;
        private DrillDownOptions m_drillOptions;
        private bool m_areTotalsValid;
        private string m_hash;
        private DateTime m_lastSaved;



        //flags
        private bool _wrapTextColumns;
        private bool _wrapHeaders;
        private bool _useExcelFormulas;

        public bool WrapTextColunms { get { return _wrapTextColumns; } set { _wrapTextColumns = value; } }
        public bool WrapHeaders { get { return _wrapHeaders; } set { _wrapHeaders = value; } }
        public bool UseExcelFormulas { get { return _useExcelFormulas; } set { _useExcelFormulas = value; } }
        public DateTime LastSaved { get { return m_lastSaved; } set { m_lastSaved = value; } }


        /// <summary>
        /// The setter is protected, so this file sets the range only in the constructor; its size
        /// is changed in place through NamedRange.UpdateSize.
        /// </summary>
        public NamedRange NamedRange
        {
            get { return m_namedRange; }
            protected set { m_namedRange = value; }
        }

        public ExcelSpreadMetaData SpreadMetaData
        {
            get { return m_spreadMetaData; }
            set { m_spreadMetaData = value; }
        }

        public bool PivotTableMode
        {
            get { return m_pivotTableMode; }
            set { m_pivotTableMode = value; }
        }

        public string DatabaseName
        {
            get { return m_databaseName; }
            set { m_databaseName = value; }
        }


        public DrillDownOptions DrillOptions
        {
            get { return m_drillOptions; }
            set { m_drillOptions = value; }
        }

        public FormatOptions FormatOptions
        {
            get { return m_formatOptions; }
            set { m_formatOptions = value; }
        }

        /// <summary>
        /// This is true only for Manual; the handler creates contexts with Automatic, so
        /// ClearWorkSheetCells is asked to clear formatting as well.
        /// </summary>
        public bool DisableFormatting
        {
            get
            {
                return this.FormatOptions == FormatOptions.Manual;
            }
        }

        public bool AreTotalsValid
        {
            get
            {
                return m_areTotalsValid;
            }
            set
            {
                m_areTotalsValid = value;
            }
        }


        public byte[,] LockedCells { get; set; }

        public string Hash
        {
            get { return m_hash; }
            set { m_hash = value; }
        }



        public ExcelLayoutContext(NamedRange range, ExcelSpreadMetaData metaData)
        {
            this.NamedRange = range;
            SpreadMetaData = metaData;
        }


    }
}
