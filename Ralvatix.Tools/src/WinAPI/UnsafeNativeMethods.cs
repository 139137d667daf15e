/*
 * Declares native interop for tree-control hit testing, waiting on handles or messages, sending
 * mail through a helper library and checking a key. Hit testing passes TV_HITTESTINFO by
 * reference, so the point goes in and the callee can write flags and hItem back.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Ralvatix.Tools.WinAPI
{
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static class UnsafeNativeMethods
	{
		/// <summary>
		/// Default packing aligns fields as the native structure does, so this layout must match
		/// what the receiving tree control expects.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TV_HITTESTINFO
		{
			public Point pt;
			public TreeViewHitTestCodes flags;
			public IntPtr hItem;
		}

		[Flags]
		public enum TreeViewHitTestCodes
		{
			NoWhere = 1,
			OnItemIcon = 2,
			OnItemLabel = 4,
			OnItemIndent = 8,
			OnItemButton = 16,
			OnItemRight = 32,
			OnItemStateIcon = 64,
			/// <summary>
			/// 2 | 4 | 64 = 70, so (flags &amp; OnItem) != 0 is true for a hit on the icon, the
			/// label or the state icon.
			/// </summary>
			OnItem = OnItemIcon | OnItemLabel | OnItemStateIcon,
			Above = 256,
			Below = 512,
			ToRight = 1024,
			ToLeft = 2048
		}

		/// <summary>
		/// The ref struct is marshaled in and out, which is how the hit-test results reach managed
		/// code.
		/// </summary>
		[DllImport("user32.dll", ExactSpelling=false, CharSet=CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref TV_HITTESTINFO lParam);

		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern int MsgWaitForMultipleObjects(int count, IntPtr handles, bool waitAll, int milliseconds, int wakeMask);

		[DllImport("Ralvatix.Tools.OSLayer.dll", EntryPoint="SendMailHelpers_SendMail", CharSet=CharSet.Unicode)]
		public static extern bool SendMail(string name, string address, string fullFileName, string body);

		/// <summary>
		/// Separate entry point that also takes a version file name along with the full file name.
		/// </summary>
		[DllImport("Ralvatix.Tools.OSLayer.dll", EntryPoint="SendMailHelpers_SendMailEx", CharSet=CharSet.Unicode)]
		public static extern bool SendMail(string name, string address, string fullFileName, string versionFileName, string body);

		[DllImport("Ralvatix.Tools.OSLayer.dll", EntryPoint="SentinelSecurity_CheckKey", CharSet=CharSet.Unicode)]
		internal static extern bool CheckKey(int keyIdCell, int keyId);
	}
}
