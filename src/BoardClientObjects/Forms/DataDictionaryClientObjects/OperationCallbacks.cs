namespace BoardSharedStructures
{
    /// <summary>
    /// Event with no arguments
    /// </summary>
    public delegate void SimpleEvent();

    /// <summary>
    /// Callback called after an operation
    /// </summary>
    public delegate void OperationCallback();
}
