/*
 * Serializes an object with BinaryFormatter, encrypts the bytes with DES under a newly generated
 * key and IV, and writes the key, IV, a length-prefixed hash of the ciphertext and the ciphertext
 * to disk. Reading reverses these steps and checks the hash before decrypting. The write and read
 * helpers share one byte layout, so a change to one must be matched in the other. In
 * back-compatibility mode the writer makes two files: the name with "2" appended holds a SHA-256
 * hash, and the plain name holds an MD5 hash. The reader tries the SHA-256 file first and falls
 * back to the MD5 one on any exception.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

using BoardUtilities.Globalization;




namespace BoardUtilities
{
	/// <summary>
	/// This serializes a file and encrypts it with a key and DES.
	/// </summary>
	public static class SecureSerializer
	{
		/// <summary>
		/// Back-compatibility defaults to true, so two files are written unless the name ends in
		/// BM1SCT.DAT.
		/// </summary>
		public static void WriteSecureFile(object o, string fileName)
		{
            WriteSecureFile(o, fileName, true);
		}


		public static void WriteSecureFile(object o, string fileName, bool FIPSBackCompatibility)
		{
			// Validation.
			if ( o == null)
			{
				throw new ArgumentException(Localize.Me("(debug) writeSecure: object cannot be null."));
			}

			// Serlialization.
			byte[] vData = null;
			using (MemoryStream memStream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize( memStream, o );
				vData = memStream.ToArray();
			}

			// Encryption.
			byte[] encryptedMessage = null;
			byte[] encryptionKey = null;
			byte[] IV = null;
			using (DESCryptoServiceProvider cryptography = new DESCryptoServiceProvider())
			{
				// A new key and IV are made on every write and stored in the file itself, since
				// the reader has no other source for them; both are 8 bytes, matching the reader's
				// buffers.
				cryptography.GenerateKey();
				encryptionKey = cryptography.Key;
				IV = cryptography.IV;

				MemoryStream mStream = new MemoryStream();
				CryptoStream encryptedStream = new CryptoStream(mStream,
					cryptography.CreateEncryptor(), 
					CryptoStreamMode.Write );

				encryptedStream.Write( vData, 0, vData.Length );
				// FlushFinalBlock writes the padded last block; without it ToArray would miss the
				// tail of the ciphertext.
				encryptedStream.FlushFinalBlock();

				encryptedMessage = mStream.ToArray();
				encryptedStream.Dispose();
				mStream.Dispose();
			}

			// Generate hash.
			SHA256CryptoServiceProvider hashGenerator = 
				new SHA256CryptoServiceProvider();

			// The hash covers the ciphertext, not the plaintext, so the reader can check it before
			// decrypting.
			byte[] hashValue = hashGenerator.ComputeHash(encryptedMessage);

            byte[] obsoleteHashValue = null;
            // Generate hash.
            try
            {
                // If creating or running the MD5 provider throws, obsoleteHashValue stays null and
                // the plain-named file is not written.
                MD5CryptoServiceProvider md5HashGenerator =
                    new MD5CryptoServiceProvider();
                obsoleteHashValue = md5HashGenerator.ComputeHash(encryptedMessage);
            }
            catch
            {
                // If confused don't do the old encryption. This is primarily to fix a bug with FIPS mode.
            }

            // Solve file format issue by special nameing convention.
            if (fileName.ToUpper().EndsWith("BM1SCT.DAT") || !FIPSBackCompatibility)
            {
                // For such names, or with compatibility off, one file holding the SHA-256 hash is
                // written under the given name, and the MD5 hash goes unused.
                WritePhisicalFileInternal(fileName, encryptedMessage, encryptionKey, IV, hashValue);
                return;
            }

			// Store to disk...
			WritePhisicalFileInternal(fileName + "2", encryptedMessage, encryptionKey, IV, hashValue);

            // Support backwards-compatibility for readers of the old file format.
            if (obsoleteHashValue != null)
            {
                // Uses the same ciphertext, key and IV as the "2" file and differs only in the
                // hash, so either file decrypts to the same object.
                WritePhisicalFileInternal(fileName, encryptedMessage, encryptionKey, IV, obsoleteHashValue);
            }
        }


        private static void WritePhisicalFileInternal(string fileName, byte[] encrypted, byte[] encryptionKey, byte[] IV, byte[] hash )
        {
            if( File.Exists( fileName ) )
            {
                File.Delete( fileName );
            }

            // Layout is an 8-byte key, an 8-byte IV, a 4-byte hash length in BitConverter byte
            // order, the hash (32 bytes for SHA-256, 16 for MD5), then the ciphertext to end of
            // file; a 40-byte ciphertext with SHA-256 gives an 8+8+4+32+40 = 92-byte file.
            using (var fStream = new FileStream(fileName, FileMode.Create))
            {
                // convert into bytes...
                byte[] aLen = BitConverter.GetBytes(hash.Length);
                var writer = new StreamWriter(fStream);
                fStream.Write(encryptionKey, 0, encryptionKey.Length);
                fStream.Write(IV, 0, IV.Length);
                fStream.Write(aLen, 0, aLen.Length); // store length so we can load properly.
                fStream.Write(hash, 0, hash.Length);
                fStream.Write(encrypted, 0, encrypted.Length);
                fStream.Flush();
                fStream.Close();
            }
        }



		public static T ReadSecureFile<T>(string fileName)
		{
			return ReadSecureFile<T>(fileName, true);
		}


		public static T ReadSecureFile<T>(string fileName, bool FIPSBackCompatibility)
		{
			// Set-up the return value.
			object retVal;

			byte[] encryptionKey = new byte[8];
			byte[] IV = new byte[8];
			byte[] data;

            // Any exception here, such as a missing file or a hash mismatch, leads to reading the
            // plain-named file with MD5; if that read also fails, its exception reaches the
            // caller.
            try
            {
                // Solve file format issue by special nameing convention.
                if (fileName.ToUpper().EndsWith("BM1SCT.DAT") || (FIPSBackCompatibility == false))
                {
                    data = ReadPhysicalFileInternal(fileName, encryptionKey, IV, true);
                }
                else
                {
                    data = ReadPhysicalFileInternal(fileName + "2", encryptionKey, IV, true);
                }
            }


            catch
            {
                data = ReadPhysicalFileInternal(fileName, encryptionKey, IV, false);
                // If confused try to fall back on the old algorithms.
            }

            // Decrypt the data...
            byte[] decryptedData = new byte[data.Length];
            using (DESCryptoServiceProvider cryptography = new DESCryptoServiceProvider())
            {
                cryptography.Key = encryptionKey;
                cryptography.IV = IV;

                MemoryStream mStream = new MemoryStream(data);
                CryptoStream decryptedStream = new CryptoStream(mStream,
                    cryptography.CreateDecryptor(encryptionKey, IV),
                    CryptoStreamMode.Read);

                // The buffer is sized to the ciphertext, which is at least as long as the
                // plaintext because padding only adds bytes.
                decryptedStream.Read(decryptedData, 0, decryptedData.Length);
                decryptedStream.Dispose();
                mStream.Dispose();
            }

			// Deserlialization.
			object returnObject;
			using (MemoryStream memStream = new MemoryStream(decryptedData))                
			{
				BinaryFormatter formatter = new BinaryFormatter();
				// Type resolution during deserialization goes through DataTypesBinder.
				formatter.Binder = new DataTypesBinder();
				returnObject = formatter.Deserialize( memStream );
                memStream.Close();
			}

			if (returnObject is T == false)
			{
				throw new Exception(string.Format(
					Localize.Me("Content is not a '{0}' but is a '{1}'."),
					typeof(T).ToString(), returnObject.GetType().ToString()));
			}

			// Return the data...
			retVal = returnObject;

			return (T)retVal;
		}



		#region Helpers
        /// <summary>
        /// Fills the caller's key and IV buffers in place, with their lengths setting how many
        /// bytes are read. It returns the ciphertext only if its hash matches the stored one, and
        /// useSha picks SHA-256 or MD5 to match the file being read.
        /// </summary>
        private static byte[] ReadPhysicalFileInternal(string fileName, byte[] encryptionKey, byte[] IV, bool useSha)
		{
			// Open the file and store the bytes...
			byte[] encrypted = null;
            byte[] hash = null;

			using (var fStream = new FileStream(fileName, FileMode.Open))
			{
				fStream.Read(encryptionKey, 0, encryptionKey.Length);
				fStream.Read(IV, 0, IV.Length);
                byte[] aLen = new byte[4];
                fStream.Read(aLen, 0, aLen.Length);
                // The stored length lets one reader handle both the 32-byte SHA-256 and the
                // 16-byte MD5 hash.
                int expectedHashLen = BitConverter.ToInt32(aLen, 0);

                // Read signed hash...
                hash = new byte[expectedHashLen];
                fStream.Read(hash, 0, expectedHashLen);

                // Read rest of the file...
                long len = fStream.Length - fStream.Position;
				encrypted = new byte[len];
				fStream.Read(encrypted, 0, encrypted.Length);
				fStream.Close();
			}

            // Check signed hash...
            byte[] computedHash = null;
            if (useSha)
            {
                SHA256CryptoServiceProvider hashGenerator1 =
                    new SHA256CryptoServiceProvider();
                computedHash = hashGenerator1.ComputeHash(encrypted);
            }
            else
            {
                MD5CryptoServiceProvider hashGenerator2 =
                    new MD5CryptoServiceProvider();
                computedHash = hashGenerator2.ComputeHash(encrypted);
            }

            if (!BitwiseEquals(hash, computedHash))
            {
                throw new Exception(Localize.Me("File invalid or tampered."));
            }


            // Return the data...
			return encrypted;
		}


		/// <summary>
		/// Returns true when both arrays are null, and false when only one is null or the lengths
		/// differ; otherwise it compares byte by byte and stops at the first difference.
		/// </summary>
		private static bool BitwiseEquals(byte[] a1, byte[] a2)
		{
			// If one is null and not the other...
			if ((a1 == null) && (a2 != null) ||
				(a1 != null) && (a2 == null))
				return false;

			// If both are null...
			if ((a1 == null) && (a2 == null))
				return true;

			// They are different lengths...
			if ( a1.Length != a2.Length )
				return false;

			// Go in any direction to test equality...
			for( int i=0;i<a1.Length;i++ )
			{
				if( a1[i] != a2[i] )
				{
					// They are not both equal...
					return false;
				}
			}

			return true;
		}
		#endregion
	}
}
