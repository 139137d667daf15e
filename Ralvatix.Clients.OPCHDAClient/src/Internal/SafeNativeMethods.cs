/*
 * Imports oleaut32 VariantClear to release the contents of a native VARIANT. PreserveSig false
 * turns a failing HRESULT into an exception.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	internal static class SafeNativeMethods
	{
		public const int VariantSize = 16;

		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		[DllImport("oleaut32.dll", EntryPoint = "VariantClear", PreserveSig = false)]
		public static extern void VariantClear(IntPtr pointer);
	}
}
