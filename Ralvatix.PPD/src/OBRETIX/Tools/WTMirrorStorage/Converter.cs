using System;
using System.IO;

using Ralvatix.TDS.Tools;
using Ralvatix.PPD;

using Ralvatix.Tools.CompoundFile;

namespace OBRETIX.Tools.WTMirrorStorage
{
	public class Converter
	{
		#region Methods

		/// <summary>
		/// Convert GUID to string, Compund File name
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		/// 
		public static string GuidToString(Guid id)
		{
			// '/' is swapped for '&' because a slash cannot appear in a compound file element
			// name. StringToGuid reverses the swap.
			return Convert.ToBase64String(id.ToByteArray()).Replace('/', '&');
		}

		/// <summary>
		/// Convert string to GUID 
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		/// 
		public static Guid StringToGuid(string text)
		{
			return new Guid(Convert.FromBase64String(text.Replace('&', '/')));
		}

		/// <summary>
		/// Convert string to array of bytes
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		/// 
		public static byte[] StringToByteArray(string text)
		{
			// Uses UTF-16 little-endian. It must match ByteArrayToString, because the format tag
			// in MirrorStorage is compared as a string.
			return System.Text.Encoding.Unicode.GetBytes(text);
		}

		/// <summary>
		/// Convert array of bytes to string
		/// </summary>
		/// <param name="bArray"></param>
		/// <returns></returns>
		/// 
		public static string ByteArrayToString(byte[] bArray)
		{
			return System.Text.Encoding.Unicode.GetString(bArray, 0, bArray.Length);
		}
		#endregion
	}
}
