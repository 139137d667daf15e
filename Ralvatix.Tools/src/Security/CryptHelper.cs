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
			SymmetricAlgorithm rdael = Rijndael.Create();
			ICryptoTransform encryptor =
				rdael.CreateEncryptor(new PasswordDeriveBytes(password, null).GetBytes(16),
															new byte[16]);

			MemoryStream memStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);

			cryptoStream.Write(data, 0, data.Length);
			cryptoStream.FlushFinalBlock();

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
			binReader.BaseStream.CopyTo(result);
			return result.ToArray();
		}

		public static string Decrypt(string data, string password)
		{
			CryptoStream cryptoStream = InternalDecrypt(Convert.FromBase64String(data), password);
			StreamReader streamReader = new StreamReader(cryptoStream);
			return streamReader.ReadToEnd();
		}

		static CryptoStream InternalDecrypt(byte[] data, string password)
		{
			SymmetricAlgorithm rdael = Rijndael.Create();
			ICryptoTransform decryptor =
				rdael.CreateDecryptor(new PasswordDeriveBytes(password, null).GetBytes(16),
															new byte[16]);

			MemoryStream memStream = new MemoryStream(data);
			return new CryptoStream(memStream, decryptor, CryptoStreamMode.Read);
		}
	}
}
