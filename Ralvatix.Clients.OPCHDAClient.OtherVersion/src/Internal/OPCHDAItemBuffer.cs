/*
 * Unpacks a native array of HDA item records into OPCHDAItem values and remembers the native
 * memory they reference. GetResults walks the records with one position cursor that each
 * OPCHDAItem constructor advances past its own record. InternalDispose, reached from Dispose or
 * the finalizer, frees the outer block, clears the collected VARIANTs and then frees the time,
 * quality and value arrays, but only when isClearOnDispose is true.
 */
using System;
using System.Runtime.InteropServices;
using Ralvatix.Tools.Utilities;
using System.Collections.Generic;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	internal class OPCHDAItemBuffer : IDisposable
	{
		#region Private fields

		readonly int m_size;
		readonly bool m_isClearOnDispose = true;

		IntPtr m_unmanagedItems = IntPtr.Zero;

		/// <summary>
		/// VARIANT addresses inside the value arrays; they are cleared, not freed, because they lie
		/// within blocks held in m_ptrsToClear.
		/// </summary>
		readonly List<IntPtr> m_variantsToClear = new List<IntPtr>();
		readonly List<IntPtr> m_ptrsToClear = new List<IntPtr>();

		#endregion






		#region Initialization

		public OPCHDAItemBuffer(int size)
		{
			m_size = size;
		}

		public OPCHDAItemBuffer(int size, bool isClearOnDispose)
		{
			m_size = size;
			m_isClearOnDispose = isClearOnDispose;
		}

		~OPCHDAItemBuffer()
		{
			InternalDispose();
		}


		#endregion






		#region Members

		public OPCHDAItem[] GetResults(IntPtr unmanagedItems)
		{
			m_unmanagedItems = unmanagedItems;
			OPCHDAItem[] results = new OPCHDAItem[m_size];

			int position = 0;

			for (int i = 0; i < m_size; i++)
			{
				IntPtr timesToClear, qualitiesToClear, valuesToClear;
				IntPtr[] variantsToClear;

				// Passing position by reference puts each record right after the previous one.
				results[i] = new OPCHDAItem(m_unmanagedItems, ref position, out timesToClear, out qualitiesToClear, out valuesToClear, out variantsToClear);

				m_variantsToClear.AddRange(variantsToClear);

				m_ptrsToClear.Add(timesToClear);
				m_ptrsToClear.Add(qualitiesToClear);
				m_ptrsToClear.Add(valuesToClear);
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
			
			// Variants must be cleared before their value arrays are freed below, or VariantClear
			// would touch released memory.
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
