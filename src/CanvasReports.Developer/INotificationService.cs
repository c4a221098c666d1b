namespace BoardSharedStructures
{
    /// <summary>
    /// Shows messages to the user of a client. The Excel add-in host hands it in.
    /// </summary>
    public interface INotificationService
    {
        void ShowMessage(string clientId, string message);
    }
}
