using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

using BoardSharedStructures;




namespace BoardUtilities
{
    /// <summary>
    /// A screen file.
    /// </summary>
    public class ScreenFile : BoardFile
    {
    }
}
