/*
 * Bundles a print template's page content with its list of cell contents. The list is exposed
 * twice: TemplateCells for code, and TemplateCellsSerialized as an array copy for serialization.
 * The setter of TemplateCellsSerialized replaces the list with a new one built from the array. The
 * two-argument constructor stores the caller's list itself, not a copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable()]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    public class PrintTemplateData
    {
        private TemplatePageContent m_templatePage;
        private List<TemplateCellContent> m_templateCells;

        public PrintTemplateData()
        { }

        public PrintTemplateData(TemplatePageContent pageContent, List<TemplateCellContent> cellContentList)
        {
            TemplatePage = pageContent;
            TemplateCells = cellContentList;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TemplatePageContent TemplatePage
        {
            get
            {
                return m_templatePage;
            }

            set
            {
                m_templatePage = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TemplateCellContent> TemplateCells
        {
            get
            {
                return m_templateCells;
            }

            set
            {
                m_templateCells = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TemplateCellContent[] TemplateCellsSerialized
        {
            // Returns a new array on each call, so assigning into the array leaves the list
            // unchanged; returns null when no list is set.
            get { return TemplateCells == null ? null : TemplateCells.ToArray(); }
            set { m_templateCells = new List<TemplateCellContent>(value); }
        }
    }
}
