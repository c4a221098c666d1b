/*
 * Stores and loads one object per name through named shared memory, so separate processes can
 * exchange values. Each call takes a named mutex built from strParam and opens or reuses a
 * 4096-byte mapping named mmfName plus strParam. It then binary-serializes the object to, or
 * deserializes it from, offset 0 of that mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace BoardUtilities
{
    public class BoardMemoryMappedFile
    {
        /// <summary>
        /// ThreadStatic runs this initializer only on the first thread that touches the class, so
        /// on other threads the field starts as null. GetFile recreates it, which gives each thread
        /// its own cache of mapping objects.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<string, MemoryMappedFile> mmfDict = new Dictionary<string, MemoryMappedFile>();

        private static MemoryMappedFile GetFile(string mmfName)
        {
            if (mmfDict == null)
            {
                mmfDict = new Dictionary<string, MemoryMappedFile>();
            }

            if (!mmfDict.ContainsKey(mmfName))
            {
                mmfDict.Add(mmfName, MemoryMappedFile.CreateOrOpen(mmfName, 4096));
            }

            return mmfDict[mmfName];
        }

        public static object GetValueFromMMF(string strParam, string mmfName)
        {
            bool bMutex;
            // The lock name uses only strParam, so calls with the same strParam but different
            // mmfName still wait on each other.
            System.Threading.Mutex mutex = new System.Threading.Mutex(true, "BoardMMFMutex" + strParam, out bMutex);

	        // false means the mutex already existed, so this thread does not own it yet and blocks
	        // until it does. After that, the finally block can release it.
	        if (!bMutex)
            {
		        mutex.WaitOne();
            }

            try
            {
                // Create or open an existing memory-mapped file for this application.
                using (MemoryMappedViewStream stream = GetFile(mmfName + strParam).CreateViewStream())
                {
                    stream.Position = 0;
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new DataTypesBinder();
                    return formatter.Deserialize(stream);
                }
            }
            catch (System.Exception)
            {
                // Any failure, including an empty or partly written view, is returned as null
                // rather than thrown.
                return null;
            }
            finally
            {
                mutex.ReleaseMutex();
                mutex = null;
            }
        }

        public static void SetValueToMMF(string strParam, object value, string mmfName)
        {
            bool bMutex;
            System.Threading.Mutex mutex = new System.Threading.Mutex(true, "BoardMMFMutex" + strParam, out bMutex);

	        if (!bMutex)
            {
		        mutex.WaitOne();
            }

            try
            {
                // Create or open an existing memory-mapped file for this application.
                using (MemoryMappedViewStream stream = GetFile(mmfName + strParam).CreateViewStream())
                {
                    stream.Position = 0;
                    BinaryFormatter formatter = new BinaryFormatter();
                    // Serialized in full first: a value too large for the view leaves the stored one untouched.
                    MemoryStream serialized = new MemoryStream();
                    formatter.Serialize(serialized, value);
                    serialized.WriteTo(stream);
                    stream.Flush();
                }
            }
            finally
            {
                mutex.ReleaseMutex();
                mutex = null;
            }
        }
    }
}
