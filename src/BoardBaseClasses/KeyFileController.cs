namespace KeyFileController
{
    /// <summary>
    /// The kind of client whose licence is presented at log-in (Credentials.ClientLicense,
    /// ClientRequest.ClientLicense). Ordered: FreeViewer and above may not enter data.
    /// </summary>
    public enum LicenseEnum
    {
        Wpf,
        FreeViewer
    }

    /// <summary>
    /// The client's licence, kept by the Board context (IBoardContext.ClientLicense, SetClientLicense).
    /// </summary>
    public class KeyController
    {
    }
}
