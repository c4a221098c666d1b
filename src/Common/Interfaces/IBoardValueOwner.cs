using System.Data;
using System.Windows;
using BoardUtilities;
using System.Windows.Input;

namespace BoardSharedStructures
{
    /// <summary>
    /// Stabilisce il contenitore dei valori inviati ad un controllo in grado di visualizzarli.
    /// </summary>
    public interface IBoardValueOwner: IToolTipHost, IDataEntryEngineHost, IATOContainedElement, IDataEntryEngineHostAppearance
    {
        /// <summary>
        /// Oggetto che stabilisce le modalità di visualizzazione di valori all'interno di righe
        /// </summary>
        RowFormatterSettings RowFormatterSettings { get; }

        /// <summary>
        /// Struttura delle proprietà da applicare a un BoardDataView
        /// </summary>
        DataViewPropertiesStruct DataViewPropertiesStruct { get; }

        /// <summary>
        /// Ritorna la riga successiva alla visualizzata in un Manager List.
        /// </summary>
        /// <param name="row">Riga di partenza</param>
        /// <returns>La riga successiva o la prima se il parametro passato è la riga finale.</returns>
        DataRowView GetNextRow(int row);

        /// <summary>
        /// Modalità d'uscita del thumbnail dell'area visualizzata
        /// </summary>
        ThumbnailMode ThumbnailMode { get; }

        /// <summary>
        /// Indica che il blocco con Id passato è attualmente visibile
        /// </summary>
        /// <param name="blockId">Id del blocco</param> 
        bool IsBlockVisible(System.Guid blockId);

        /// <summary>
        /// Command per usare o meno i suggested value in fase di dataentry
        /// </summary>
        RoutedCommand UseSuggestedValueCommand { get; }

        /// <summary>
        /// Command per usare o meno l'helper name tra i tool disponibili
        /// </summary>
        RoutedCommand UseHelperCommand { get; }

    }
}
