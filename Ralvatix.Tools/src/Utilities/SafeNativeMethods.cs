/*
 * Declares sound flag values and P/Invoke entry points into user32, oleaut32, winmm and a native
 * helper library. These entry points show windows, select tree items, clear variants and play
 * sounds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Ralvatix.Tools.Utilities
{
	[Flags]
	public enum SoundFlags
	{
		Sync     = 0x00000000,
		Async    = 0x00000001,
		NoDefault  = 0x00000002,
		Memory = 0x00000004,
		Loop     = 0x00000008,
		NoStop   = 0x00000010,
		NoWait    = 0x00002000,
		Alias    = 0x00010000,
		/// <summary>
		/// Contains the Alias bit 0x10000 plus 0x100000, so a test for Alias also matches AliasId.
		/// </summary>
		AliasId    = unchecked((int)0x110000),
		FileName   = 0x00020000,
		/// <summary>
		/// Contains the Memory bit 0x4 alongside 0x40000, so a Memory test also matches Resource.
		/// </summary>
		Resource = 0x00040004
	}
}

namespace Ralvatix.Tools.WinAPI
{
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static class SafeNativeMethods
	{
		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern bool ShowWindow(HandleRef window, int showCommand);

		[DllImport("Ralvatix.Tools.OSLayer.dll", EntryPoint="TreeViewHelpers_SetItemSelect", CharSet=CharSet.Unicode)]
		public static extern bool SetItemSelect(IntPtr windowHandle, IntPtr itemHandle, bool isSelected);

		/// <summary>
		/// 2 + 2 + 2 + 2 + 8 = 16 bytes: four shorts followed by an eight-byte payload.
		/// </summary>
		public const int VariantSize = sizeof(short) + sizeof(short) + sizeof(short) + sizeof(short) + sizeof(long);

		/// <summary>
		/// With PreserveSig=false, a failing HRESULT is turned into a thrown exception instead of
		/// being returned.
		/// </summary>
		[DllImport("oleaut32.dll", PreserveSig=false)]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		public static extern void VariantClear(IntPtr pointer);

		/// <summary>
		/// SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error after a
		/// false result.
		/// </summary>
		[DllImport("winmm.dll", SetLastError = true)]
		public static extern bool PlaySound(string fileName, UIntPtr mode, uint soundFlags);
	}
}
