namespace BoardSharedStructures.Security
{
    /// <summary>
    /// Transport security of the bindings made by BindingFactory.
    /// </summary>
    public enum BindingSecurityMode
    {
        Windows,
        WindowsNoEncryption,
        SSL
    }
}
