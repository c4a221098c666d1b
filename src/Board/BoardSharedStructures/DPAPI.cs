using System.Security.Cryptography;
using System.Text;

namespace BoardUtilities
{
	/// <summary>
	/// Encrypts and decrypts strings with the Windows Data Protection API, for the current user or for the machine.
	/// </summary>
	public static class DPAPI
	{
		public static byte[] Encrypt(string text, string entropy)
		{
			return Encrypt(text, entropy, false);
		}

		/// <summary>
		/// Encrypts the text.
		/// </summary>
		/// <param name="text">The text to encrypt.</param>
		/// <param name="entropy">Additional secret needed to decrypt it again.</param>
		/// <param name="machineScope"><c>true</c> to let every user of this machine decrypt it, <c>false</c> for the current user only.</param>
		public static byte[] Encrypt(string text, string entropy, bool machineScope)
		{
			return ProtectedData.Protect(Encoding.UTF8.GetBytes(text), GetEntropy(entropy), GetScope(machineScope));
		}

		public static string Decrypt(byte[] data, string entropy)
		{
			return Decrypt(data, entropy, false);
		}

		/// <summary>
		/// Decrypts data made by <see cref="Encrypt(string, string, bool)"/>; throws a CryptographicException when entropy or scope differ.
		/// </summary>
		public static string Decrypt(byte[] data, string entropy, bool machineScope)
		{
			return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, GetEntropy(entropy), GetScope(machineScope)));
		}

		private static byte[] GetEntropy(string entropy)
		{
			return string.IsNullOrEmpty(entropy) ? null : Encoding.UTF8.GetBytes(entropy);
		}

		private static DataProtectionScope GetScope(bool machineScope)
		{
			return machineScope ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
		}
	}
}
