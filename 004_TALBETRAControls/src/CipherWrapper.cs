using System.Security.Cryptography;

namespace TALBETRA.Controls
{
	/// <summary>
	/// A simple wrapper around encryption functions for transmitting securities between client and server
	/// </summary>
	public class CipherWrapper
	{
		/// <summary>
		/// internal symmetric key cipher
		/// </summary>
		RijndaelManaged _cipher = null;

		/// <summary>
		/// default initialization vector
		/// </summary>
		byte[] _iv = { 
						  0x12, 0x98, 0x91, 0xFF,0x12, 0x81,0x71, 0x88,
						  0x13, 0x99, 0x92, 0x00,0x13, 0x82,0x72, 0x89,
						  0x14, 0x9A, 0x93, 0x01,0x14, 0x83,0x73, 0x8a,
						  0x15, 0x9B, 0x94, 0x02,0x15, 0x84,0x74, 0x8b
					  };

		/// <summary>
		/// default key (placeholder, 32 bytes)
		/// </summary>
		byte[] _key = new byte[32];

		/// <summary>
		/// Default constructor
		/// </summary>
		public CipherWrapper()
		{
			// reset cipher
			_cipher = InitCipher();

		}

		/// <summary>
		/// Get or Set the key used for encryption and decryption
		/// </summary>
		public byte[] Key
		{
			get{ 
					return _cipher.Key; 
			}
			set{ 
					_cipher.Key = value; 
			}
		}

		/// <summary>
		/// encrypt the plain text bytes using the current symmetric key
		/// </summary>
		/// <param name="plainText">array of plaintext bytes</param>
		/// <returns>array of cipher text bytes</returns>
		public byte[] EncryptMessage(byte[] plainText)
		{
			ICryptoTransform encryptor = _cipher.CreateEncryptor();
			byte[] cipherText = encryptor.TransformFinalBlock(plainText, 0, plainText.Length);
			return cipherText;
		}

		/// <summary>
		/// decrypted the suppliexd ciphertext with the current symmetric key
		/// </summary>
		/// <param name="cipherText">encrypted message</param>
		/// <returns>decryted plaintext</returns>
		public byte[] DecryptMessage(byte[] cipherText)
		{
			ICryptoTransform decryptor = _cipher.CreateDecryptor();
			byte[] plainText = decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length);
			return plainText;
		}

		/// <summary>
		/// Create new cipher with the default key and initialization vector
		/// </summary>
		/// <returns>instance of the cryto algorithm</returns>
		private RijndaelManaged InitCipher()
		{
			// open a new cipher
			RijndaelManaged cipher = CreateCipher();
			cipher.Key = _key;
			cipher.IV = _iv;
			return cipher;
		}

		/// <summary>
		/// Create a new instance of the symmetric key cipher instance
		/// </summary>
		/// <returns>new instance of cipher</returns>
		private RijndaelManaged CreateCipher()
		{
			// create a new cipher
			RijndaelManaged cipher = new RijndaelManaged();
			// set the key characteristics
			cipher.KeySize = 256;
			// set the data characteristics
			cipher.BlockSize = 256;
			// cipher block chaining is the most secure technique for symmetric block algorithms
			cipher.Mode = CipherMode.CBC;
			// pad blocks using PKCS7
			cipher.Padding = PaddingMode.PKCS7;
			// return the new cipher instance
			return cipher;
		}

	} // end class
}
