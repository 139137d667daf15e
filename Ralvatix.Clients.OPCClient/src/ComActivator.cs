using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCClient
{
	/// <summary>
	/// Creates the COM class of a type given by Type.GetTypeFromCLSID on the given machine (null or empty:
	/// this one). Under Mono (x86-64) Activator.CreateInstance aborts the process when the class cannot be
	/// created, so there the class is created through ole32's CoCreateInstanceEx and a failure is thrown as
	/// COMException, as Activator.CreateInstance throws it under .NET.
	/// </summary>
	public static class ComActivator
	{
		private const int CLSCTX_SERVER = 0x15;
		private static readonly bool s_mono = Type.GetType("Mono.Runtime") != null;
		private static readonly IntPtr s_iidUnknown = GCHandle.Alloc(new Guid("00000000-0000-0000-C000-000000000046"), GCHandleType.Pinned).AddrOfPinnedObject();

		public static object CreateInstance(Type type, string remoteMachine)
		{
			if (!s_mono)
			{
				return Activator.CreateInstance(type);
			}
			Guid clsid = type.GUID;
			ServerInfo server = string.IsNullOrEmpty(remoteMachine) ? null : new ServerInfo { Name = remoteMachine };
			MultiQI[] results = { new MultiQI { IID = s_iidUnknown } };
			Marshal.ThrowExceptionForHR(CoCreateInstanceEx(ref clsid, IntPtr.Zero, CLSCTX_SERVER, server, 1, results));
			try
			{
				return Marshal.GetObjectForIUnknown(results[0].Interface);
			}
			finally
			{
				Marshal.Release(results[0].Interface);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		private sealed class ServerInfo
		{
			public int Reserved1;
			[MarshalAs(UnmanagedType.LPWStr)] public string Name;
			public IntPtr AuthInfo;
			public int Reserved2;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MultiQI
		{
			public IntPtr IID;
			public IntPtr Interface;
			public int Result;
		}

		[DllImport("ole32.dll")]
		private static extern int CoCreateInstanceEx(ref Guid clsid, IntPtr outer, int context, ServerInfo server, int count, [In, Out] MultiQI[] results);
	}
}
