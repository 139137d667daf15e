using System;
using System.Collections.Generic;
using Ralvatix.Tools.Logging;
using System.Security.AccessControl;
using System.Text;
using System.Collections;

namespace Ralvatix.Tools.Utilities
{
	public class AlphanumStringComparer : IComparer<string>
	{
		public AlphanumStringComparer()
		{

		}

		public int Compare( string x, string y )
		{
			return _alphanumComparator.Compare( x, y );
		}

		private readonly AlphanumComparer _alphanumComparator = new AlphanumComparer();
	}

	public class AlphanumStringKeyComparer : IComparer<KeyValuePair< string, string >>
	{
		public AlphanumStringKeyComparer()
		{

		}

		public int Compare(KeyValuePair< string, string >x, KeyValuePair< string, string >y)
		{
			return _alphanumComparator.Compare( x.Key, y.Key );
		}

		private readonly AlphanumComparer _alphanumComparator = new AlphanumComparer();
	}

	/// <summary>
	/// Splits strings into runs of digits and runs of non-digits. Digit runs are compared as
	/// numbers and other runs as text, so "file2" sorts before "file10".
	/// </summary>
	public sealed class AlphanumComparer : System.Collections.IComparer
	{
		private enum ChunkType : int { Alphanumeric, Numeric };

		/// <summary>
		/// True when ch continues the run that began with otherCh, meaning both are digits or both
		/// are not.
		/// </summary>
		private static bool InChunk( char ch, char otherCh )
		{
			ChunkType type = ChunkType.Alphanumeric;

			if( char.IsDigit( otherCh ) )
			{
				type = ChunkType.Numeric;
			}

			if( ( type == ChunkType.Alphanumeric && char.IsDigit( ch ) ) ||
				( type == ChunkType.Numeric && !char.IsDigit( ch ) ) )
			{
				return false;
			}

			return true;
		}

		public int Compare( object x, object y )
		{
			string s1 = x as string;
			string s2 = y as string;
			if( s1 == null || s2 == null )
			{
				// A null or non-string on either side compares as equal.
				return 0;
			}

			int thisMarker = 0, thatMarker = 0;

			while( thisMarker < s1.Length || thatMarker < s2.Length )
			{
				if( thisMarker >= s1.Length )
				{
					// A string that is a prefix of the other sorts first: "a" comes before "a1".
					return -1;
				}

				else if( thatMarker >= s2.Length )
				{
					return 1;
				}

				char thisCh = s1[ thisMarker ];
				char thatCh = s2[ thatMarker ];

				System.Text.StringBuilder thisChunk = new StringBuilder();
				System.Text.StringBuilder thatChunk = new StringBuilder();

				while( thisMarker < s1.Length && ( thisChunk.Length == 0 || InChunk( thisCh, thisChunk[ 0 ] ) ) )
				{
					thisChunk.Append( thisCh );
					thisMarker++;

					if( thisMarker < s1.Length )
					{
						thisCh = s1[ thisMarker ];
					}
				}

				while( thatMarker < s2.Length && ( thatChunk.Length == 0 || InChunk( thatCh, thatChunk[ 0 ] ) ) )
				{
					thatChunk.Append( thatCh );
					thatMarker++;

					if( thatMarker < s2.Length )
					{
						thatCh = s2[ thatMarker ];
					}
				}

				int result = 0;
				// If both chunks contain numeric characters, sort them numerically
				if( char.IsDigit( thisChunk[ 0 ] ) && char.IsDigit( thatChunk[ 0 ] ) )
				{
					// Leading zeros are ignored, so "a007" equals "a7". A run too long for long
					// fails TryParse and counts as equal, and comparison moves on to the next run.
					if( long.TryParse( thisChunk.ToString(), out long thisNumericChunk ) && long.TryParse( thatChunk.ToString(), out long thatNumericChunk ) )
					{
						if( thisNumericChunk < thatNumericChunk )
						{
							result = -1;
						}

						if( thisNumericChunk > thatNumericChunk )
						{
							result = 1;
						}
					}
				}
				else
				{
					// string.CompareTo uses the current culture's rules.
					result = thisChunk.ToString().CompareTo( thatChunk.ToString() );
				}

				if( result != 0 )
				{
					return result;
				}
			}

			return 0;
		}
	}

	/// <summary>
	/// Операции над строками: форматирование, имена для идентификаторов, хеши.
	/// </summary>
	public static class StringUtilities
	{
		private const string Base32Alphabet = "abcdefghijklmnopqrstuvwxyz234567";

		public static string Format(this string format, params object[] args)
		{
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);
		}

		public static string FormatString(string format, params object[] args)
		{
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);
		}

		/// <summary>
		/// True for null, empty or white-space text.
		/// </summary>
		public static bool IsEmpty(string value)
		{
			return value == null || value.Trim().Length == 0;
		}

		/// <summary>
		/// Name made of the Guid's 16 bytes in base 32: 26 lower-case letters and digits, short
		/// enough for a compound-file stream name and the same whatever the letter case.
		/// </summary>
		public static string GuidToName(Guid id)
		{
			byte[] bytes = id.ToByteArray();
			var result = new StringBuilder(26);
			int buffer = 0, bits = 0;
			foreach (byte b in bytes)
			{
				buffer = (buffer << 8) | b;
				bits += 8;
				while (bits >= 5)
				{
					result.Append(Base32Alphabet[(buffer >> (bits - 5)) & 31]);
					bits -= 5;
				}
			}
			if (bits > 0)
				result.Append(Base32Alphabet[(buffer << (5 - bits)) & 31]);
			return result.ToString();
		}

		/// <summary>
		/// True when the name is a valid identifier of the script language.
		/// </summary>
		public static bool IsValidNameForIdentifier(string name)
		{
			return IsValidCLSName(name);
		}

		/// <summary>
		/// True when the name is a language-independent (CLS) identifier.
		/// </summary>
		public static bool IsValidCLSName(string name)
		{
			return !string.IsNullOrEmpty(name) && System.CodeDom.Compiler.CodeGenerator.IsValidLanguageIndependentIdentifier(name);
		}

		/// <summary>
		/// The name with each character that an identifier cannot hold replaced by '_', and '_' put
		/// before a leading digit.
		/// </summary>
		public static string ConvertNameToIdentifier(string name)
		{
			if (string.IsNullOrEmpty(name))
				return "_";
			var result = new StringBuilder(name.Length + 1);
			foreach (char c in name)
				result.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			if (!char.IsLetter(result[0]) && result[0] != '_')
				result.Insert(0, '_');
			return result.ToString();
		}

		public static string MakeCLSCompliantName(string name)
		{
			return ConvertNameToIdentifier(name);
		}

		/// <summary>
		/// The name made fit to stand as an identifier in generated code.
		/// </summary>
		public static string AdaptName(this string name)
		{
			return ConvertNameToIdentifier(name);
		}

		/// <summary>
		/// A CLS-compliant form of the name that is not among <paramref name="names"/>, numbered
		/// when needed.
		/// </summary>
		public static string MakeUniqueCLSCompliantName(this string name, ICollection names)
		{
			string baseName = MakeCLSCompliantName(name);
			var taken = new HashSet<string>();
			foreach (object item in names)
			{
				if (item != null)
					taken.Add(item.ToString());
			}
			string result = baseName;
			for (int i = 1; taken.Contains(result); i++)
				result = baseName + i;
			return result;
		}

		/// <summary>
		/// Base64 text of the SHA-1 hash of the UTF-8 bytes of the text.
		/// </summary>
		public static string ComputeSHA1Hash(string value)
		{
			using (var sha1 = System.Security.Cryptography.SHA1.Create())
			{
				return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
			}
		}

		/// <summary>
		/// The lines of the text.
		/// </summary>
		public static string[] StringToStringArray(string text)
		{
			return (text ?? string.Empty).Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
		}

		/// <summary>
		/// True for an IP address or a DNS host name.
		/// </summary>
		public static bool CheckIpDnsAddress(string address)
		{
			return !IsEmpty(address) && Uri.CheckHostName(address.Trim()) != UriHostNameType.Unknown;
		}
	}
}
