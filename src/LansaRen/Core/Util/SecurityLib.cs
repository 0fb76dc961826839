/*
 * Encrypts and decrypts ASCII text with Rijndael using 256-bit blocks, CBC mode and zero padding.
 * The ciphertext string is Base64 followed by a random 32-character IV. EncryptRJ256 draws the IV
 * from GenerateIv and appends it after the Base64 text. DecryptRJ256 splits the last 32 characters
 * back off as the IV, so both methods must agree on that layout and on the key.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;

namespace LansaRen.Core.Util
{
	public class SecurityLib
	{
		/// <summary>
		/// GenerateIv draws IV characters from these 36 characters, and their count sets its
		/// rejection limit.
		/// </summary>
		private const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";

		public static string DecryptRJ256(string prm_key, string prm_text_to_decrypt)
		{
			string sEncryptedString = prm_text_to_decrypt;

			// The final 32 characters are the IV, and input shorter than 32 characters makes
			// Substring throw.
			string sIV = sEncryptedString.Substring(sEncryptedString.Length - 32, 32);
			sEncryptedString = sEncryptedString.Substring(0, sEncryptedString.Length - 32);

			string sResult = sEncryptedString;
            RijndaelManaged rj = new RijndaelManaged()
            {
				Padding = PaddingMode.Zeros,
				Mode = CipherMode.CBC,
				KeySize = 256,
				BlockSize = 256
			};

            // The key's ASCII bytes must be a valid Rijndael key length of 16, 24 or 32 bytes for
            // CreateDecryptor to accept them.
            byte[] key = Encoding.ASCII.GetBytes(prm_key);
            byte[] IV = Encoding.ASCII.GetBytes(sIV);

            ICryptoTransform decryptor = rj.CreateDecryptor(key, IV);

            // These replacements map URL-safe Base64 characters back to the standard alphabet
            // before decoding.
            sResult = sResult.Replace('-', '+');
            sResult = sResult.Replace('_', '/');

            byte[] sEncryptedData = Convert.FromBase64String(sResult);
            // The buffer spans the whole ciphertext, so zero padding bytes from the last block
            // come back as trailing '\0' characters in the returned string.
            byte[] fromEncrypt = new byte[sEncryptedData.Length];

            MemoryStream msDecrypt = new MemoryStream(sEncryptedData);
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

			csDecrypt.Read (fromEncrypt, 0, fromEncrypt.Length);
            return ASCIIEncoding.ASCII.GetString (fromEncrypt);
		}
		
		public static string EncryptRJ256(string prm_key, string prm_text_to_encrypt)
		{
            string sToEncrypt = prm_text_to_encrypt;

			RijndaelManaged rj = new RijndaelManaged()
			{
				Padding = PaddingMode.Zeros,
				Mode = CipherMode.CBC,
				KeySize = 256,
				BlockSize = 256
			};

            byte[] key = Encoding.ASCII.GetBytes(prm_key);

			string sIV = GenerateIv();
            byte[] IV = Encoding.ASCII.GetBytes(sIV);
			
			ICryptoTransform encryptor = rj.CreateEncryptor(key, IV);
			
			MemoryStream msEncrypt = new MemoryStream();
			CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
			
            byte[] toEncrypt = Encoding.ASCII.GetBytes(sToEncrypt);
			
			csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
			// FlushFinalBlock zero-pads and writes the last 32-byte block. Without it, the final
			// partial block would be missing from msEncrypt.
			csEncrypt.FlushFinalBlock();
			
			byte[] encrypted = msEncrypt.ToArray();
			
			// The output is the Base64 ciphertext first and then the 32-character IV, which
			// DecryptRJ256 strips from the end.
			return(Convert.ToBase64String(encrypted) + sIV);
		}

		public static string GenerateIv()
		{
			int count = 32;
			string chIVString = "";
			using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
			{
				byte[] randomByte = new byte[1];
				// This is rejection sampling. 256 % 36 = 4, so limit is 252 and bytes 252 to 255
				// are drawn again. That leaves each of the 36 characters exactly 7 byte values and
				// so equal odds.
				int limit = 256 - (256 % chars.Length);
				for (var i = 0; i < count; i++)
				{
					do
					{
						rng.GetBytes(randomByte);
					} while (randomByte[0] >= limit);
					chIVString += chars[randomByte[0] % chars.Length];
				}
			}
			return chIVString;
		}
	}
}
