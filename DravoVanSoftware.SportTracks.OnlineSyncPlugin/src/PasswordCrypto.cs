using System;
using System.Security.Cryptography;
using System.Text;

namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin
{
	/// <summary>
	/// Keeps the account password out of plain sight in the logbook file: AES with a key derived
	/// from the plug-in id and a fresh IV per call, written as base64 (IV first). This guards
	/// against a casual look at the file, not against someone who has this assembly.
	/// </summary>
	static class PasswordCrypto
	{
		private static readonly byte[] Salt = Encoding.UTF8.GetBytes("OnlineSyncPlugin.pw");

		private static byte[] Key()
		{
			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes("fe7e1057-325b-40ab-be5f-9303b8d07093", Salt, 1000))
			{
				return derive.GetBytes(32);
			}
		}

		/// <summary>
		/// Encrypts a password; "" stays "".
		/// </summary>
		public static string Encrypt(string password)
		{
			if (password == null || password.Length == 0)
				return "";
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key();
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(password);
				byte[] cipher;
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
				}
				byte[] all = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
				return Convert.ToBase64String(all);
			}
		}

		/// <summary>
		/// Reverses Encrypt. "" or text Encrypt did not write gives "", never an exception, so a
		/// damaged attribute only loses the password.
		/// </summary>
		public static string Decrypt(string text)
		{
			if (text == null || text.Length == 0)
				return "";
			try
			{
				byte[] all = Convert.FromBase64String(text);
				using (Aes aes = Aes.Create())
				{
					int ivLength = aes.BlockSize / 8;
					if (all.Length <= ivLength)
						return "";
					byte[] iv = new byte[ivLength];
					Buffer.BlockCopy(all, 0, iv, 0, ivLength);
					aes.Key = Key();
					aes.IV = iv;
					using (ICryptoTransform decryptor = aes.CreateDecryptor())
					{
						byte[] plain = decryptor.TransformFinalBlock(all, ivLength, all.Length - ivLength);
						return Encoding.UTF8.GetString(plain);
					}
				}
			}
			catch (Exception)
			{
				return "";
			}
		}
	}
}
