using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Hands the shared services to the code that needs them. The host may replace a service;
    /// otherwise the Board implementation is used.
    /// </summary>
    public static class ServiceLocator
    {
        private static IMessageBoxService _messageBoxService;

        public static IMessageBoxService MessageBoxService
        {
            get { return _messageBoxService ?? (_messageBoxService = new BoardMessageBoxService()); }
            set { _messageBoxService = value; }
        }
    }
}
