using System;
using System.Collections.Generic;
using System.IO;
using BoardCapsuleManager;
using BoardSharedStructures;
using BoardUtilities;

namespace Example
{
    /// <summary>
    /// Uses the library as a caller does: Example.exe FILE ERROR-CODE
    /// stores FILE in a password-protected zip and reads it back, round-trips a list through
    /// SerializationHelper and prints the description of a Board error code.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Example.exe FILE ERROR-CODE");
                return 2;
            }

            string zip = Path.Combine(Path.GetTempPath(), "board-example", "store.zip");
            string name = Path.GetFileName(args[0]);
            using (Stream content = File.OpenRead(args[0]))
            {
                Zipper.WriteInZip(content, zip, name);
            }
            Console.WriteLine("zip holds: " + string.Join(", ", Zipper.ViewZipFiles(zip)));
            using (StreamReader back = new StreamReader(Zipper.ReadFromZip(zip, name)))
            {
                Console.WriteLine("read back: " + back.ReadToEnd().Trim());
            }

            var list = new List<string> { name, args[1] };
            string text = SerializationHelper.SerializeToString(list);
            var copy = (List<string>)SerializationHelper.DeserializeFromString(text);
            Console.WriteLine("serialized " + text.Length + " chars, back: " + string.Join(", ", copy));

            var code = (BoardErrorCodes)int.Parse(args[1]);
            Console.WriteLine("error " + args[1] + ": " + BoardExceptionDescription.GetErrorDescription(code));
            return 0;
        }
    }
}
