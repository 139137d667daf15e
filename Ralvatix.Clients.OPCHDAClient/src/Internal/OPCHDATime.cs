using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	/// <summary>
	/// Represents time parameter of OPC HDA query.
	/// </summary>
	public struct OPCHDATime : IEquatable<OPCHDATime>
	{
		#region Fields

		/// <summary>
		/// The time point.
		/// Not used if <see cref="TimeAsString"/> is set.
		/// </summary>
		public DateTime Time;

		/// <summary>
		/// The relative time.
		/// Set to <c>null</c> when the instance is created from a time point.
		/// </summary>
		public string TimeAsString;

		/// <summary>
		/// The struct size in bytes.
		/// </summary>
		public static readonly int Size = 4 + IntPtr.Size + 8;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OPCHDATime"/> struct.
		/// </summary>
		/// <param name="time">The time point.</param>
		public OPCHDATime(DateTime time)
		{
			this.Time = time;
			this.TimeAsString = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OPCHDATime"/> struct.
		/// </summary>
		/// <param name="time">The relative time.</param>
		public OPCHDATime(string time)
		{
			this.Time = DateTime.MinValue;
			this.TimeAsString = time;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Writes one native record at position and always advances position by Size. On a 64-bit
		/// process that is 4 + 8 + 8 = 20 bytes. The string branches allocate unmanaged memory that
		/// only Free releases.
		/// </summary>
		internal void Write(IntPtr pointer, ref int position)
		{
			if (TimeAsString == null)
			{
				// With no string set, a Time of DateTime.MinValue is written in string form with
				// empty text rather than as a FILETIME.
				if (Time != DateTime.MinValue)
				{
					// DWORD ftimeIsString = 0
					Marshal.WriteInt32(pointer, position, 0);
					position += 4;

					// LPWSTR szTimeOrOffset = NULL
					Marshal.WriteIntPtr(pointer, position, IntPtr.Zero);
					position += IntPtr.Size;

					// FILETIME ftTime = rhs.ToFileTimeUtc()
					Marshal.WriteInt64(pointer, position, Time.ToFileTimeUtc());
					position += 8;
					return;
				}
				else
				{
					// DWORD ftimeIsString = 1
					Marshal.WriteInt32(pointer, position, 1);
					position += 4;

					// LPWSTR szTimeOrOffset = StringToHGlobalUni(String.Empty)
					IntPtr localPointer = Marshal.StringToHGlobalUni(String.Empty);
					Marshal.WriteIntPtr(pointer, position, localPointer);
					position += IntPtr.Size;

					// FILETIME ftTime = 0
					Marshal.WriteInt64(pointer, position, 0);
					position += 8;
					return;
				}
			}
			else
			{
				// DWORD ftimeIsString = 1
				Marshal.WriteInt32(pointer, position, 1);
				position += 4;

				// LPWSTR szTimeOrOffset = StringToHGlobalUni(TimeAsString)
				IntPtr localPointer = Marshal.StringToHGlobalUni(this.TimeAsString);
				Marshal.WriteIntPtr(pointer, position, localPointer);
				position += IntPtr.Size;

				// FILETIME ftTime = 0
				Marshal.WriteInt64(pointer, position, 0);
				position += 8;
				return;
			}
		}

		/// <summary>
		/// Only one of TimeAsString or Time is assigned, chosen by the flag. The other field keeps
		/// whatever value it held before.
		/// </summary>
		internal void Read(IntPtr pointer, ref int position)
		{
			// DWORD ftimeIsString
			int ftimeIsString = Marshal.ReadInt32(pointer, position);
			position += 4;

			// LPWSTR szTimeOrOffset
			IntPtr timeOrOffset = Marshal.ReadIntPtr(pointer, position);
			position += IntPtr.Size;

			if (ftimeIsString != 0)
			{
				this.TimeAsString = Marshal.PtrToStringUni(timeOrOffset);
			}
			else
			{
				// FILETIME ftTime
				this.Time = DateTime.FromFileTimeUtc(Marshal.ReadInt64(pointer, position));
			}
			// The FILETIME slot is skipped in both branches, so position always advances by the
			// full Size.
			position += 8;
		}

		/// <summary>
		/// Advances position by Size, the same stride as Write and Read. The string memory is freed
		/// only when the flag marks a string record.
		/// </summary>
		internal static void Free(IntPtr pointer, ref int position)
		{
			// DWORD ftimeIsString
			int ftimeIsString = Marshal.ReadInt32(pointer, position);
			position += 4;

			// LPWSTR szTimeOrOffset
			IntPtr timeOrOffset = Marshal.ReadIntPtr(pointer, position);
			// The pointer slot is zeroed before freeing, so a second Free on the same record sees
			// IntPtr.Zero and releases nothing.
			Marshal.WriteIntPtr(pointer, position, IntPtr.Zero);
			position += IntPtr.Size + 8;

			if (ftimeIsString != 0 && timeOrOffset != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(timeOrOffset);
			}
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to this instance. 
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
		public override bool Equals(object obj)
		{
			return ((obj is OPCHDATime) && Equals((OPCHDATime)obj));
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			// Equality and hashing use both Time and TimeAsString.
			return Time.GetHashCode() ^ (TimeAsString == null ? 0 : TimeAsString.GetHashCode());
		}

		/// <summary>
		/// Determines whether the specified <see cref="OPCHDATime" /> instances are considered equal.
		/// Compares <see cref="Time"/> and <see cref="TimeAsString"/>.
		/// </summary>
		/// <param name="other">The other <see cref="OPCHDATime" /> instance.</param>
		/// <returns>True when equal.</returns>
		public bool Equals(OPCHDATime other)
		{
			return this == other;
		}

		/// <summary>
		/// Determines whether the specified <see cref="OPCHDATime" /> instances are considered equal.
		/// </summary>
		public static bool operator ==(OPCHDATime left, OPCHDATime right)
		{
			return left.Time == right.Time && left.TimeAsString == right.TimeAsString;
		}

		/// <summary>Determines whether the specified <see cref="OPCHDATime" /> instances are not considered equal.
		/// </summary>
		public static bool operator !=(OPCHDATime left, OPCHDATime right)
		{
			return !(left == right);
		}

		#endregion
	}
}
