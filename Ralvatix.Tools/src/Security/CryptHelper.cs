/*
 * Encrypts and decrypts data with a key that PBKDF2 derives from a password. The output starts
 * with a 16-byte salt and then the IV, followed by the ciphertext. The string overloads wrap the
 * byte form with UTF-8 and Base64. InternalDecrypt reads that same header back at fixed offsets.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Ralvatix.Tools.Security
{
	internal class CryptHelper
	{
		public static byte[] Encrypt(byte[] data, string password)
		{
			// A random salt and IV lead the ciphertext, so equal inputs encrypt differently.
			SymmetricAlgorithm rdael = Rijndael.Create();
			byte[] salt = new byte[16];
			// A new salt is drawn on every call. It is stored in the output because Decrypt needs
			// it to derive the same key again.
			RandomNumberGenerator.Create().GetBytes(salt);
			// A 16-byte key from 10000 PBKDF2 iterations. InternalDecrypt must use the same salt,
			// iteration count and length, or the key will not match.
			ICryptoTransform encryptor =
				rdael.CreateEncryptor(new Rfc2898DeriveBytes(password, salt, 10000).GetBytes(16),
															rdael.IV);

			MemoryStream memStream = new MemoryStream();
			memStream.Write(salt, 0, salt.Length);
			// Rijndael's default block is 128 bits, so the IV is 16 bytes. That matches the
			// offsets 16 to 32 that InternalDecrypt reads.
			memStream.Write(rdael.IV, 0, rdael.IV.Length);
			CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);

			cryptoStream.Write(data, 0, data.Length);
			// Writes the padded last block. Without this step the tail of the ciphertext would be
			// missing.
			cryptoStream.FlushFinalBlock();

			// For a 5-byte input, PKCS7 padding gives one 16-byte block, so the output is 16 + 16
			// + 16 = 48 bytes.
			return memStream.ToArray() ;
		}

		public static string Encrypt(string data, string password)
		{
			return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(data), password));
		}

		public static byte[] Decrypt(byte[] data, string password)
		{
			BinaryReader binReader = new BinaryReader(InternalDecrypt(data, password));
			MemoryStream result = new MemoryStream();
			// Copying reads through the CryptoStream, which decrypts the data and strips the
			// padding as it goes.
			binReader.BaseStream.CopyTo(result);
			return result.ToArray();
		}

		public static string Decrypt(string data, string password)
		{
			CryptoStream cryptoStream = InternalDecrypt(Convert.FromBase64String(data), password);
			StreamReader streamReader = new StreamReader(cryptoStream);
			// StreamReader decodes as UTF-8 by default, which matches Encrypt(string).
			return streamReader.ReadToEnd();
		}

		static CryptoStream InternalDecrypt(byte[] data, string password)
		{
			SymmetricAlgorithm rdael = Rijndael.Create();
			byte[] salt = new byte[16], iv = new byte[16];
			// Input shorter than 32 bytes makes Array.Copy throw here.
			Array.Copy(data, 0, salt, 0, 16);
			Array.Copy(data, 16, iv, 0, 16);
			ICryptoTransform decryptor =
				rdael.CreateDecryptor(new Rfc2898DeriveBytes(password, salt, 10000).GetBytes(16),
															iv);

			// A view over the ciphertext after the 32-byte header, without copying it.
			MemoryStream memStream = new MemoryStream(data, 32, data.Length - 32);
			return new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);
		}
	}
}
