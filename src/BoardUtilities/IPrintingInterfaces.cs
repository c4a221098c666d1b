namespace BoardUtilities
{
    /// <summary>
    /// A control whose presence makes the whole page initialize its content before printing.
    /// </summary>
    public interface IForceContentPrintingInitialization
    {
    }

    /// <summary>
    /// A control that prepares its content before it is printed.
    /// </summary>
    public interface IBoardInitializeForPrinting
    {
        void InitializeContentForPrinting();
    }

    /// <summary>
    /// A control that is left out when a screen is printed.
    /// </summary>
    public interface INotPrintable
    {
    }

    /// <summary>
    /// A control that only shows that the screen is waiting.
    /// </summary>
    public interface IWaitControl
    {
    }
}
