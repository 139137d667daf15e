using System;
using System.Runtime.InteropServices;
using System.Text;
using Ralvatix.Tools.WinAPI;
using System.Collections.Generic;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Utilities and methods to maneage unmanaged memory.
    /// </summary>
    public static class MemoryUtilities
	{
		/// <summary>
		/// Create a buffer of 32-bit integers on Co Task memory
		/// Do not forget to Marshal.FreeCoTaskMem the buffer.
		/// </summary>
		public static IntPtr CreateBufferOnCoTaskMem(int[] array)
		{
			// Each Int32 takes 4 bytes, so 3 items need 12 bytes written at offsets 0, 4 and 8.
			int itemSize = 4;
			IntPtr memoryPtr;

			memoryPtr = Marshal.AllocCoTaskMem(array.Length * itemSize);
			for (int i = 0; i < array.Length; ++i)
			{
				Marshal.WriteInt32(memoryPtr, i * itemSize, array[i]);
			}

			return memoryPtr;
		}

		/// <summary>
		/// Create a buffer of guids on Co Task memory
		/// Do not forget to Marshal.FreeCoTaskMem the buffer.
		/// </summary>
		public static IntPtr CreateBufferOnCoTaskMem(Guid[] array)
		{
			int guidSize;
			IntPtr memoryPtr;
			int memoryOffset;

			// A Guid is 16 bytes, so two Guids fill 32 bytes laid out in ToByteArray order.
			guidSize = Guid.Empty.ToByteArray().Length;
			memoryPtr = Marshal.AllocCoTaskMem(array.Length * guidSize);
			memoryOffset = 0;
			for (int i = 0; i < array.Length; ++i)
			{
				foreach (byte b in array[i].ToByteArray())
				{
					Marshal.WriteByte(memoryPtr, memoryOffset++, b);
				}
			}

			return memoryPtr;
		}

		/// <summary>
		/// Read a string from memory
		/// </summary>
		public static string ReadString(IntPtr pointer, ref int position)
		{
			StringBuilder stringBuilder = new StringBuilder(10);
			while (true)
			{
				// Reads UTF-16 code units until a zero unit; position ends just past the
				// terminator, ready for the next string.
				short unicodeCharacter = Marshal.ReadInt16(pointer, position);
				position += 2;
				if (unicodeCharacter == 0)
				{
					break;
				}
				stringBuilder.Append((char)unicodeCharacter);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Write a String into memory
		/// </summary>
		public static void WriteString(IntPtr pointer, ref int position, string text)
		{
			for (int charIx = 0; charIx < text.Length; ++charIx)
			{
				Marshal.WriteInt16(pointer, position, text[charIx]);
				position += 2;
			}
			// trailing '\0'
			Marshal.WriteInt16(pointer, position, 0);
			// The terminator is counted in position, matching CalculateStringsBufferSize.
			position += 2;
		}

		/// <summary>
		/// Calculate buffer size for given strings
		/// </summary>
		public static int CalculateStringsBufferSize(string[] strings)
		{
			int result = 0;
			for (int i = 0; i < strings.Length; ++i)
			{
				result += strings[i].Length;
				// One extra character per string for the zero terminator; "ab" and "c" need (3 +
				// 2) * 2 = 10 bytes.
				result++; // trailing character
			}
			return result * 2; // unicode chars
		}

	}

    /// <summary>
    /// Class to the facilitate disposal of unmanaged buffers. The class holds the pointer to the 
    /// unmanaged buffers, and it is disposed when the <see cref="UnmanagedBuffer{ItemType}"/> Dispose method
    /// is called. Efficient use involves calling dispose as soon as you can, so that the memory is
    /// freed as soon as possible.
    /// </summary>
	public class UnmanagedBuffer<ItemType> : IDisposable where ItemType : new()
    {
        readonly int m_size;
        IntPtr m_unmanagedItems = IntPtr.Zero;
        readonly List<IntPtr> m_variantsToClear = new List<IntPtr>();
        readonly CreateItemWithVariants<ItemType> m_createItemWithVariants;
        
        /// <summary>
        /// Creates the <see cref="UnmanagedBuffer{ItemType}"/>
        /// </summary>
        /// <param name="size">Number of elements</param>
        /// <param name="createItemWithVariants">Delegate define how to create a managed item out of an unmanaged buffer</param>
        public UnmanagedBuffer(int size, CreateItemWithVariants<ItemType> createItemWithVariants)
        {
            m_size = size;
            m_createItemWithVariants = createItemWithVariants;
        }

        /// <summary>
        /// Finalize obejct. See Dispose pattern for details
        /// </summary>
        ~UnmanagedBuffer()
        {
            InternalDispose();
        }

        /// <summary>
        /// Gets managed result out of the unmanaged buffer
        /// </summary>
        public ItemType[] GetResults(IntPtr unmanagedItems)
        {
            // The buffer takes ownership of the pointer here, so it is freed on Dispose or
            // finalization.
            m_unmanagedItems = unmanagedItems;
            ItemType[] managedResults = new ItemType[m_size];
            int position = 0;
            for (int i = 0; i < m_size; ++i)
            {
                IntPtr[] variants;
                managedResults[i] = m_createItemWithVariants(m_unmanagedItems, ref position, out variants);
                // Each variant pointer is kept so VariantClear can be called on it when the buffer
                // is disposed.
                m_variantsToClear.AddRange(variants);
            }
            return managedResults;
        }


        /// <summary>
        /// Dispose unmanaged buffers
        /// </summary>
        public void Dispose()
        {
            InternalDispose();

            // use suppressFinalize in case a subclass
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        void InternalDispose()
        {
            if (m_unmanagedItems != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(m_unmanagedItems);
            }
            // The pointer is reset and the list cleared so a second dispose does not free or clear
            // anything twice.
            m_unmanagedItems = IntPtr.Zero;

            foreach (IntPtr variant in m_variantsToClear)
            {
                SafeNativeMethods.VariantClear(variant);
            }
            m_variantsToClear.Clear();

        }
	}


}
