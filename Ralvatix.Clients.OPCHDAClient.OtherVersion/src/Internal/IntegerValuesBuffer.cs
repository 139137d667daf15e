/*
 * Copies a native block of 32-bit integers into a managed array and frees that block on Dispose or
 * finalization, unless the buffer was built with isClearOnDispose false. Nothing is freed until
 * GetResults has recorded the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	internal class IntegerValuesBuffer : IDisposable
	{
		#region Private fields

		readonly int m_size;
		readonly bool m_isClearOnDispose = true;

		IntPtr m_unmanagedInts = IntPtr.Zero;

		#endregion






		#region Initialization

		public IntegerValuesBuffer(int size)
		{
			m_size = size;
		}

		public IntegerValuesBuffer(int size, bool isClearOnDispose)
		{
			m_size = size;
			m_isClearOnDispose = isClearOnDispose;
		}

		~IntegerValuesBuffer()
		{
			InternalDispose();
		}

		#endregion






		#region Members
		
		public int[] GetResults(IntPtr unmanagedInts)
		{
			m_unmanagedInts = unmanagedInts;

			int[] results = new int[m_size];

			for (int position = 0; position < m_size; position++)
			{
				// Values lie 4 bytes apart, so index 3 is read at offset 12.
				results[position] = Marshal.ReadInt32(m_unmanagedInts, position * sizeof(int));
			}

			return results;
		}

		
		public void Dispose()
		{
			InternalDispose();

			GC.SuppressFinalize(this);
		}


		void InternalDispose()
		{
			// With clearing off, the native block is left to whoever else frees it.
			if (m_isClearOnDispose == false)
			{
				return;
			}

			if (m_unmanagedInts != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedInts);
			}

			m_unmanagedInts = IntPtr.Zero;
		}

		#endregion
	}
}
