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
}
