namespace Procedures.Action
{
    /// <summary>
    /// What an action hands to the web client to run its web part (IWebCompatibleAction).
    /// </summary>
    public interface IActionWebWrapper
    {
    }
}
