/*
 * Unpacks a native array of tag attribute records into OPCHDATagAttribute values and collects the
 * native memory they reference. GetResults threads one position cursor through each
 * OPCHDATagAttribute constructor, which returns its data type pointer, value pointer and VARIANT
 * addresses. When isClearOnDispose is true, InternalDispose frees the outer block, clears every
 * collected VARIANT and then frees the collected pointers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	internal class OPCHDATagAttributeBuffer : IDisposable
	{
		#region Private fields

		readonly int m_size;
		readonly bool m_isClearOnDispose = true;

		IntPtr m_unmanagedItems = IntPtr.Zero;

		/// <summary>
		/// VARIANT addresses are only cleared; the blocks holding them are freed through
		/// m_ptrsToClear.
		/// </summary>
		readonly List<IntPtr> m_variantsToClear = new List<IntPtr>();
		readonly List<IntPtr> m_ptrsToClear = new List<IntPtr>();

		#endregion






		#region Initialization

		public OPCHDATagAttributeBuffer(int size)
		{
			m_size = size;
		}

		public OPCHDATagAttributeBuffer(int size, bool isClearOnDispose)
		{
			m_size = size;
			m_isClearOnDispose = isClearOnDispose;
		}

		~OPCHDATagAttributeBuffer()
		{
			InternalDispose();
		}


		#endregion






		#region Members

		public OPCHDATagAttribute[] GetResults(IntPtr unmanagedItems)
		{
			m_unmanagedItems = unmanagedItems;
			OPCHDATagAttribute[] results = new OPCHDATagAttribute[m_size];

			int position = 0;

			for (int i = 0; i < m_size; i++)
			{
				IntPtr dataTypePtr, valuesPtr;
				IntPtr[] variantsToClear;

				// The constructor advances position past its record, so the next attribute is read
				// from where this one ends.
				results[i] = new OPCHDATagAttribute(m_unmanagedItems, ref position, out dataTypePtr, out valuesPtr, out variantsToClear);

				m_variantsToClear.AddRange(variantsToClear);
				m_ptrsToClear.Add(dataTypePtr);
				m_ptrsToClear.Add(valuesPtr);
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
			if (m_isClearOnDispose == false)
			{
				return;
			}

			if (m_unmanagedItems != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(m_unmanagedItems);
			}

			m_unmanagedItems = IntPtr.Zero;
			
			// Clearing comes before freeing so no VARIANT is read after its block is released.
			for (int i = 0; i < m_variantsToClear.Count; i++)
			{
				if (m_variantsToClear[i] != IntPtr.Zero)
				{
					SafeNativeMethods.VariantClear(m_variantsToClear[i]);
				}
			}

			m_variantsToClear.Clear();

			for (int i = 0; i < m_ptrsToClear.Count; i++)
			{
				if (m_ptrsToClear[i] != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(m_ptrsToClear[i]);
				}
			}

			m_ptrsToClear.Clear();
		}

		#endregion
	}
}
