/*
 * Decodes one attribute record from native memory into managed times and values. It advances a
 * caller-held offset, so consecutive records in one native block can be read in turn.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Tag attribute.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "There is no reason for comparing")]
    public struct OPCHDATagAttribute
    {
        #region Members

        /// <summary>
        /// Attribute id.
        /// </summary>
        public readonly int Id;

        /// <summary>
        /// Привязываемый идентификатор кода клиента.
        /// Attributed client identifier.
        /// </summary>
        public readonly int ClientId;

        /// <summary>
        /// Время отметок для данной величины.
        /// Timemarks for tag with id.
        /// </summary>
        public readonly DateTime[] Times;

        /// <summary>
        /// Значения тегов.
        /// Tag values.
        /// </summary>
        public readonly object[] DataValues;

        #endregion

        #region Initialization

        /// <summary>
        /// Reads the record at pointer plus position: client id, value count and attribute id as
        /// three 32-bit integers, then a pointer to count 8-byte FILETIME entries, then a pointer
        /// to count 16-byte VARIANTs. The native pointers are returned so the caller can free them.
        /// With skip set, only the header is read, and empty arrays and zero pointers are returned.
        /// </summary>
        internal OPCHDATagAttribute(IntPtr pointer, ref int position, out IntPtr timesToClear, out IntPtr valuesToClear, out IntPtr[] variantsToClear, bool skip)
        {
            ClientId = Marshal.ReadInt32(pointer, position);
            position += 4;
            int timesCount = Marshal.ReadInt32(pointer, position);
            position += 4;
            Id = Marshal.ReadInt32(pointer, position);
            position += 4;

            if (!skip)
            {
                Times = new DateTime[timesCount];
                timesToClear = Marshal.ReadIntPtr(pointer, position);
                for (int i = 0; i < timesCount; i++)
                {
                    Times[i] = DateTime.FromFileTimeUtc(Marshal.ReadInt64(timesToClear, i * 8));
                }
            }
            else
            {
                Times = new DateTime[0];
                timesToClear = new IntPtr(0);
            }
            // The offset moves past each pointer field even when skip is set, so every record
            // advances position by 12 + 2 × IntPtr.Size bytes, which is 28 in a 64-bit process.
            position += IntPtr.Size;

            if (!skip)
            {
                DataValues = new object[timesCount];
                variantsToClear = new IntPtr[timesCount];
                valuesToClear = Marshal.ReadIntPtr(pointer, position);
                for (int i = 0; i < timesCount; i++)
                {
                    // Each VARIANT sits at a 16-byte stride from the array start; for example,
                    // entry 2 is at offset 32.
                    variantsToClear[i] = new IntPtr(valuesToClear.ToInt64() + i * 16);
                    DataValues[i] = Marshal.GetObjectForNativeVariant(variantsToClear[i]);
                }
            }
            else
            {
                DataValues = new object[0];
                valuesToClear = new IntPtr(0);
                variantsToClear = new IntPtr[0];
            }

            position += IntPtr.Size;
        }

        #endregion
    }
}
