/*
 * Managed copy of the status block returned by OPCServer.QueryStatus, decoded field by field from
 * unmanaged memory. The constructor reads at fixed byte offsets and passes the vendor string
 * pointer out so the caller can free it together with the block; the struct keeps no pointers.
 * Equality and hashing cover every field.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCDAClient
{
    public struct OPCServerStatus
    {
        public DateTime StartTime;
        public DateTime CurrentTime;
        public DateTime LastUpdateTime;

        public OPCServerState ServerState;

        public int GroupCount;
        public int Bandwidth;

        public int MajorVersion;
        public int MinorVersion;
        public int BuildNumber;

        public string VendorInfo;

        /// <summary>
        /// Offsets: three 8-byte times at 0, 8 and 16, state at 24, group count at 28, bandwidth at
        /// 32, 16-bit versions at 36, 38 and 40, vendor pointer at 44.
        /// </summary>
        internal OPCServerStatus(IntPtr pointer, out IntPtr stringToFree)
        {
            int offset = 0;

            long value = Marshal.ReadInt64(pointer, offset);
            // The 64-bit value is a Windows file time in 100-nanosecond intervals, converted to a
            // UTC DateTime.
            StartTime = DateTime.FromFileTimeUtc(value);

            offset += 8;
            value = Marshal.ReadInt64(pointer, offset);
            CurrentTime = DateTime.FromFileTimeUtc(value);

            offset += 8;
            value = Marshal.ReadInt64(pointer, offset);
            LastUpdateTime = DateTime.FromFileTimeUtc(value);

            offset += 8;
            ServerState = (OPCServerState)Marshal.ReadInt32(pointer, offset);

            offset += 4;
            GroupCount = Marshal.ReadInt32(pointer, offset);

            offset += 4;
            Bandwidth = Marshal.ReadInt32(pointer, offset);

            offset += 4;
            // ReadInt16 is signed, so a stored 40000 comes out as -25536.
            MajorVersion = Marshal.ReadInt16(pointer, offset);

            offset += 2;
            MinorVersion = Marshal.ReadInt16(pointer, offset);

            offset += 2;
            BuildNumber = Marshal.ReadInt16(pointer, offset);

            // Moves 4 bytes past BuildNumber's start, skipping the two bytes after it.
            offset += 4;
            // The pointer is handed to the caller, which frees it; this constructor only reads the
            // text.
            stringToFree = Marshal.ReadIntPtr(pointer, offset);

            // A zero pointer yields a null VendorInfo.
            VendorInfo = Marshal.PtrToStringUni(stringToFree);
        }

        public override bool Equals(object obj)
        {
            return obj is OPCServerStatus && Equals((OPCServerStatus)obj);
        }

        public override int GetHashCode()
        {
            return
                StartTime.GetHashCode() ^
                CurrentTime.GetHashCode() ^
                LastUpdateTime.GetHashCode() ^
                ServerState.GetHashCode() ^
                GroupCount.GetHashCode() ^
                Bandwidth.GetHashCode() ^
                MajorVersion.GetHashCode() ^
                MinorVersion.GetHashCode() ^
                BuildNumber.GetHashCode() ^
                (VendorInfo == null ? 0 : VendorInfo.GetHashCode());
        }

        public static bool operator ==(OPCServerStatus left, OPCServerStatus right)
        {
            // The times compare by DateTime.Equals, so they must match to the tick.
            return left.StartTime.Equals(right.StartTime) &&
                left.CurrentTime.Equals(right.CurrentTime) &&
                left.LastUpdateTime.Equals(right.LastUpdateTime) &&
                left.ServerState == right.ServerState &&
                left.GroupCount == right.GroupCount &&
                left.Bandwidth == right.Bandwidth &&
                left.MajorVersion == right.MajorVersion &&
                left.MinorVersion == right.MinorVersion &&
                left.BuildNumber == right.BuildNumber &&
                string.Equals(left.VendorInfo, right.VendorInfo);
        }

        public static bool operator !=(OPCServerStatus left, OPCServerStatus right)
        {
            return !(left == right);
        }

        public bool Equals(OPCServerStatus other)
        {
            return this == other;
        }
    }
}
