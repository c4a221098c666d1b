/*
 * Groups the four cell formats of a report row (label, value, total and grand total) and answers
 * questions across all of them. Each public property creates an empty CellFormat on first read, so
 * the internal checks read the fields directly to avoid creating formats. IsEmpty is not
 * read-only: it strips default values and sets to null every format that ends up empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using BoardSharedStructures;

namespace BoardSharedStructures
{
    [Serializable()]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class RowFormat
    {
        /// <summary>
        /// A null field means the format was never set or was dropped as empty; the internal
        /// queries treat it as contributing nothing.
        /// </summary>
        private CellFormat m_LabelFormat;
        private CellFormat m_ValueFormat;
        private CellFormat m_TotalFormat;
        private CellFormat m_GrandTotalFormat;

        public bool IsEmpty()
        {
            // Must run first: it removes defaults and nulls empty formats, so the null checks that
            // follow decide the result.
            ClearEmptyRowFormat();
            return m_LabelFormat == null && m_ValueFormat == null && m_TotalFormat == null && m_GrandTotalFormat == null;
        }

        private void ClearEmptyRowFormat()
        {
            // The label's default alignment is Left and the other formats' default is Right, so
            // only an alignment that differs from its cell's default survives.
            if (CheckCellFormatIsEmpty(m_LabelFormat, TextAlignment.Left))
                m_LabelFormat = null;
            if (CheckCellFormatIsEmpty(m_ValueFormat, TextAlignment.Right))
                m_ValueFormat = null;
            if (CheckCellFormatIsEmpty(m_TotalFormat, TextAlignment.Right))
                m_TotalFormat = null;
            if (CheckCellFormatIsEmpty(m_GrandTotalFormat, TextAlignment.Right))
                m_GrandTotalFormat = null;
        }

        /// <summary>
        /// Null counts as empty. Otherwise CleanDefaultValues changes the format before IsEmpty
        /// judges it.
        /// </summary>
        private bool CheckCellFormatIsEmpty(CellFormat cellFormat, TextAlignment defaultHorizontalAlignment)
        {
            if (cellFormat != null)
            {
                cellFormat.CleanDefaultValues(defaultHorizontalAlignment);
                return cellFormat.IsEmpty();
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any non-null format answers true; HasCustomFont and HasPreOrPost
        /// below follow the same pattern.
        /// </summary>
        public bool ShouldMeasureHeight(FontFamily fontFamily, double fontSize)
        {
            if (m_LabelFormat != null && m_LabelFormat.ShouldMeasureHeight(fontFamily, fontSize))
                return true;
            if (m_ValueFormat != null && m_ValueFormat.ShouldMeasureHeight(fontFamily, fontSize))
                return true;
            if (m_TotalFormat != null && m_TotalFormat.ShouldMeasureHeight(fontFamily, fontSize))
                return true;
            if (m_GrandTotalFormat != null && m_GrandTotalFormat.ShouldMeasureHeight(fontFamily, fontSize))
                return true;
            return false;
        }

        public bool HasCustomFont(FontFamily fontFamily, double fontSize)
        {
            if (m_LabelFormat != null && m_LabelFormat.HasCustomFont(fontFamily, fontSize))
                return true;
            if (m_ValueFormat != null && m_ValueFormat.HasCustomFont(fontFamily, fontSize))
                return true;
            if (m_TotalFormat != null && m_TotalFormat.HasCustomFont(fontFamily, fontSize))
                return true;
            if (m_GrandTotalFormat != null && m_GrandTotalFormat.HasCustomFont(fontFamily, fontSize))
                return true;
            return false;
        }

        public bool HasPreOrPost()
        {
            if (m_LabelFormat != null && m_LabelFormat.HasPreOrPost())
                return true;
            if (m_ValueFormat != null && m_ValueFormat.HasPreOrPost())
                return true;
            if (m_TotalFormat != null && m_TotalFormat.HasPreOrPost())
                return true;
            if (m_GrandTotalFormat != null && m_GrandTotalFormat.HasPreOrPost())
                return true;
            return false;
        }

        [DataMember]
        public CellFormat LabelFormat
        {
            get { return m_LabelFormat ?? (m_LabelFormat = new CellFormat()); }
            set { m_LabelFormat = value; }
        }

        [DataMember]
        public CellFormat ValueFormat
        {
            get { return m_ValueFormat ?? (m_ValueFormat = new CellFormat()); }
            set { m_ValueFormat = value; }
        }

        [DataMember]
        public CellFormat TotalFormat
        {
            get { return m_TotalFormat ?? (m_TotalFormat = new CellFormat()); }
            set { m_TotalFormat = value; }
        }

        [DataMember]
        public CellFormat GrandTotalFormat
        {
            get { return m_GrandTotalFormat ?? (m_GrandTotalFormat = new CellFormat()); }
            set { m_GrandTotalFormat = value; }
        }

        /// <summary>
        /// Reads through the properties, so the chosen format is created if it is missing; a value
        /// outside the four cases returns null.
        /// </summary>
        public CellFormat GetBasedOnType(LTVGenum type)
        {
            switch (type)
            {
                case LTVGenum.Label:
                    return LabelFormat;
                case LTVGenum.Value:
                    return ValueFormat;
                case LTVGenum.Total:
                    return TotalFormat;
                case LTVGenum.GrandTotal:
                    return GrandTotalFormat;
            }
            return null;
        }

        /// <summary>
        /// A value outside the four cases is ignored and nothing is assigned.
        /// </summary>
        public void SetBasedOnType(LTVGenum type, CellFormat format)
        {
            switch (type)
            {
                case LTVGenum.Label:
                    LabelFormat = format;
                    break;
                case LTVGenum.Value:
                    ValueFormat = format;
                    break;
                case LTVGenum.Total:
                    TotalFormat = format;
                    break;
                case LTVGenum.GrandTotal:
                    GrandTotalFormat = format;
                    break;
            }
        }


        /// <summary>
        /// True when every non-null format has a uniform border of 1 or the default (0,0,1,1);
        /// returns false at the first format that has neither.
        /// </summary>
        public bool HasAllBorderOrDefaultThickness()
        {
            if (!HasAllBorderOrDefaultThicknessOnCellFormat(m_LabelFormat))
                return false;
            if (!HasAllBorderOrDefaultThicknessOnCellFormat(m_ValueFormat))
                return false;
            if (!HasAllBorderOrDefaultThicknessOnCellFormat(m_TotalFormat))
                return false;
            if (!HasAllBorderOrDefaultThicknessOnCellFormat(m_GrandTotalFormat))
                return false;
            return true;
        }

        private bool HasAllBorderOrDefaultThicknessOnCellFormat(CellFormat cellFormat)
        {
            if (cellFormat != null)
            {
                // An unset thickness counts as (0,0,1,1), the same default that CleanDefaultValues
                // recognises. Example: (1,0,1,1) matches neither pattern and gives false.
                var borderThickness = cellFormat.BorderThickness ?? new Thickness(0, 0, 1, 1);

                if (
                    borderThickness.Left == 1 &&
                    borderThickness.Top == 1 &&
                    borderThickness.Right == 1 &&
                    borderThickness.Bottom == 1
                    )
                {
                    return true;
                }

                if (
                    borderThickness.Left == 0 &&
                    borderThickness.Top == 0 &&
                    borderThickness.Right == 1 &&
                    borderThickness.Bottom == 1
                    )
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Setting null clears both the saved string and the cached thickness; missing formats are
        /// not created.
        /// </summary>
        public void ResetBorderThickness()
        {
            if (m_LabelFormat != null)
                m_LabelFormat.BorderThickness = null;

            if (m_ValueFormat != null)
                m_ValueFormat.BorderThickness = null;

            if (m_TotalFormat != null)
                m_TotalFormat.BorderThickness = null;

            if (m_GrandTotalFormat != null)
                m_GrandTotalFormat.BorderThickness = null;
        }

        /// <summary>
        /// Combines the border type that typeGetter reports for each non-null format. No formats
        /// gives Default, all None gives None and all Default gives Default. Any other combination
        /// gives Custom, for example None with Default, or any Custom.
        /// </summary>
        public BorderType GetBorderType(System.Func<CellFormat, BorderType> typeGetter)
        {
            var types = new List<BorderType>();

            if (m_LabelFormat != null)
                types.Add(typeGetter(m_LabelFormat));
            if (m_ValueFormat != null)
                types.Add(typeGetter(m_ValueFormat));
            if (m_TotalFormat != null)
                types.Add(typeGetter(m_TotalFormat));
            if (m_GrandTotalFormat != null)
                types.Add(typeGetter(m_GrandTotalFormat));

            if (types.Count == 0)
            {
                return BorderType.Default;
            }

            var isNone = types.All( x => x == BorderType.None);
            var isDefault = types.All(x => x == BorderType.Default);

            if( isNone)
            {
                return BorderType.None;
            }

            if( isDefault )
            {
                return BorderType.Default;
            }

            return BorderType.Custom;
        }
    }
}
