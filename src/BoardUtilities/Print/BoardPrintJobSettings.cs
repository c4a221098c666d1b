using System;
using System.ComponentModel;
using System.IO;
using System.Printing;

using BoardSharedStructures;





namespace BoardUtilities
{
    /// <summary>
    /// An object that rolls up all available of print settings to discourage use of individual
    /// print setting properties.
    /// </summary>
    /// <remarks>
    /// Note: If you see circular dependencies for relationships to other required object
    /// types, go ahead and add those object types here. If an type is required for printing then
    /// they belong here. It avoids circular references or forces move of classes to BoardUtilitiesBM1
    /// which essentially forces these other objects to move to BM1 as well.
    /// </remarks>
    [Serializable]
    public class BoardPrintJobSettings
    {
        /// <summary>
        /// Gets or sets whether the PinMark size lerps/stretches between minimum and maximum size based
        /// on the specified ContextScaleValue from 300% to 50%. If false, behaves like CamtasiaStudio where
        /// the PinMark stays consistent to some minimum size (typically 8x8 in pixels) and stretches to
        /// some maximum as the user zooms to 300%.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Stretch
        {
            // False unless set.
            get { return m_Stretch; }
            set { m_Stretch = value; }
        }

        /// <summary>
        /// Controls if the document is printed in landscape or portrait mode.
        /// </summary>
        [Obsolete("", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLandscape
        {
            // Marked obsolete as an error, so any reference fails to compile, and the setter
            // discards its value. Orientation comes from IsLandscapeOriented.
            get { return false;}
            set { }
        }


        public static bool IsLandscapeOriented(Screen screen, BoardPrintJobSettings settings)
        {
            // The screen decides only when exactly one of its two flags is set. If both or neither
            // are set, the saved print ticket decides.
            if (screen != null )
            {
                if (screen.IsPortraitDocument && !screen.IsLandscapeDocument)
                {
                    return false;
                }

                if (screen.IsLandscapeDocument && !screen.IsPortraitDocument)
                {
                return true; // landscape will take precedence.
                }
            }


            // If the document is both landscape/portrait the let 3rd algorithm give it the last word.
            if (settings != null && !string.IsNullOrEmpty(settings.PrinterSettings.XMLPrintTicket))
            {
                // XMLPrintTicket must hold base64 text. A value that is not valid base64 throws
                // FormatException here instead of returning false.
                using (var mStream = new MemoryStream(Convert.FromBase64String(settings.PrinterSettings.XMLPrintTicket)))
                {
                    var loadedTicket = new PrintTicket(mStream);
                    return (loadedTicket.PageOrientation == PageOrientation.Landscape);
                }
            }

            // Don't know what to do so default to false; the default is portrait.
            return false;
        }

        /// <summary>
        /// Gets or sets an object containing /CopiedPrintSettings for the new printer dialog box 
        /// (PrintDialogBoxEx).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PrinterSettings PrinterSettings
        {
            // Created on first read, so this getter never returns null, even after null has been
            // assigned.
            get { return m_PrinterSettings ?? (m_PrinterSettings = new PrinterSettings()); }
            set { m_PrinterSettings = value; }
        }

        #region Data
        // Supports ability to have objects that might enclose this object be serialize to persist this object.
        PrinterSettings m_PrinterSettings; // supports new PrintDialogBoxEx.

        bool m_Stretch;
        #endregion
    }





    /// <summary>
    /// A class for managing printer settings.
    /// </summary>
    [Serializable]
    public class PrinterSettings
    {
        /// <summary>
        /// Gets or sets the name of the print server that the printing system should first use
        /// when attempting to reference the current Printer specified in CopiedPrintSettings.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string PrintServerName
        {
            get { return m_PrintServerName; }
            set { m_PrintServerName = value; }
        }


        /// <summary>
        /// Gets or sets an XML-serialized PrintTicket for the new print dialog box.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string XMLPrintTicket
        {
            // IsLandscapeOriented base64-decodes this value before loading it as a PrintTicket.
            get { return m_XMLPrintTiket; }
            set { m_XMLPrintTiket = value; }
        }



        /// <summary>
        /// Gets or sets the name of the printer that the printing system should first use
        /// when attempting to reference the current Printer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string PrinterName
        {
            get { return m_PrinterName; }
            set { m_PrinterName = value; }
        }


        #region Data
        string m_PrintServerName;
        string m_XMLPrintTiket;
        string m_PrinterName;   // the name of the printer.
        #endregion
    }
}
