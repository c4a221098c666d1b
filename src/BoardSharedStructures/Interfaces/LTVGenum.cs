namespace BoardSharedStructures
{
    /// <summary>
    /// The kind of a spread row or column: Label, Total, Value, GrandTotal, or plain text.
    /// </summary>
    public enum LTVGenum : byte
    {
        Label = 0,
        Total = 1,
        Value = 2,
        GrandTotal = 3,
        text = 4
    }
}
