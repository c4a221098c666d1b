/*
 * Declares the message types exchanged among connector views and view models, each a plain
 * property bag with no behavior. Query and connection edit messages carry both the original and
 * the new wrapper. Delete and save messages carry the current item or adapter, and the switch
 * messages carry the selection to show.
 */
using BoardSharedStructures.BoardConnector.BoardConnectorCore.Services;
using BoardUtilities;
using BoardUtilities.Globalization;
using System.Collections.ObjectModel;

namespace BoardSharedStructures
{
    #region Query Message

    /// <summary>
    /// Carries the query and connection wrappers from before and after an edit, plus the IsNewQuery
    /// flag; nothing here checks that they are set.
    /// </summary>
    public class ApplyQueryRequstedMessage
    {
        public BoardConnectorQueryWrapper OriginalQueryWrapper { get; set; }

        public BoardConnectorConnectionWrapper OriginalConnection { get; set; }

        public BoardConnectorQueryWrapper NewQueryWrapper { get; set; }

        public BoardConnectorConnectionWrapper NewConnection { get; set; }

        public bool IsNewQuery { get; set; }
    }
    
    public class DeleteQueryRequestedMessage
    {
        public BoardConnectorConnectionWrapper CurrentConnection { get; set; }
        public BoardConnectorQueryWrapper SelectedQuery { get; set; }
    }

    public class SaveQueryRequestedMessage
    {
        public BoardConnectorAdapter Adapter { get; set; }
    }

    #endregion Query Message

    #region Connector

    public class NewOperationRequestMessage
    {
        public BoardConnectorOperationType OperationType { get; set; }
        public BoardConnectorExtractionType SelectedAdapter { get; set; }
        public string Name { get; set; }
    }

    public class RestoreOriginalValuesRequestedMessage
    {
        public BoardConnectorExtractionType SelectedAdapter { get; set; }
        public BoardConnectorOperationType OperationType { set; get; }
    }

    #endregion Connector

    #region Connection Message

    /// <summary>
    /// Has the same shape as the query message, but for connections: the original and new wrappers
    /// and the IsNewConnection flag.
    /// </summary>
    public class ApplyConnectionRequestedMessage
    {
        public BoardConnectorConnectionWrapper OriginalConnectionWrapper { get; set; }
        public BoardConnectorConnectionWrapper NewConnectionWrapper { get; set; }
        public bool IsNewConnection { get; set; }
    }

    public class DeleteConnectionRequestedMessage
    {
        public BoardConnectorConnectionWrapper CurrentConnection { get; set; }
    }

    public class ManageCurrentConnectionCommand
    {
        public BoardConnectorConnection CurrentConnection { get; set; }
    }

    public class SaveConnectionRequestedMessage
    {
        public BoardConnectorAdapter Adapter { get; set; }
    }

    /// <summary>
    /// Carries an adapter together with a wrapped connection collection, which may be a different
    /// instance from the adapter's own WrappedConnections.
    /// </summary>
    public class UpdateConnectionMessage
    {
        public BoardConnectorAdapter Adapter { get; set; }
        public ObservableCollection<BoardConnectorConnectionWrapper> WrappedConnections { set; get; }
    }

    #endregion Connection Message

    #region Switch

    /// <summary>
    /// Has no members, so only its type carries meaning to a receiver.
    /// </summary>
    public class RefreshConnectorListViewMessage
    {
    }

    public class SwitchToConnectionPanelMessage
    {
        public BoardConnectorConnectionWrapper connection { get; set; }
    }

    public class SwitchToQueryPanelMessage
    {
        public BoardConnectorQueryWrapper SelectedQuery { get; set; }
        public BoardConnectorConnectionWrapper SelectedConnection { get; set; }
    }

    #endregion Switch
}
