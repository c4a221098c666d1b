/*
 * Lists the output kinds a print request can choose, from hardcopy to PDF export.
 */
namespace BoardUtilities
{
    public enum PrintType
    {
        Hardcopy, 
        
        FlowDocument, 
        
        ExportToRTF, 
        
        ExportToWord, 
        
        ExportToPPT, 
        
        ExportToExcel,

        OnlyConfigure,

        FrameworkElement,

        ExportToXPS,

        ExportToPDF   
    }
}
