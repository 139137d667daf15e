/*
 * Creates a Windows activation context from a manifest path and activates it for the calling
 * thread in the constructor. The constructor fills ACTCTX with only its size and source path,
 * wraps the returned handle in a safe handle, and then activates it, keeping the cookie. Dispose
 * deactivates with that cookie before disposing the handle, which releases the context. It then
 * clears both fields, so a second Dispose does nothing. A failed create or activate throws an
 * exception built from the last Win32 error.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Security.Permissions;
using System.Security;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Представляет контекст, в котором активирована сборка.
	/// </summary>
	[SuppressUnmanagedCodeSecurity()]
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
	public class ContextActivation : IDisposable
	{
		/// <summary>
		/// The sequential, Unicode layout matches the native structure. Fields not set in the
		/// constructor stay zero or null, so dwFlags is 0.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
		private struct ACTCTX
		{
			public int cbSize;
			public UInt32 dwFlags;
			public String lpSource;
			public UInt16 wProcessorArchitecture;
			public Int16 wLangId;
			public String lpAssemblyDirectory;
			public String lpResourceName;
			public String lpApplicationName;
			public IntPtr hModule;
		}

		[DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern IntPtr CreateActCtxW([In] [Out] ref ACTCTX pActCtx);

		[DllImport("Kernel32.dll", SetLastError = true)]
		private static extern bool ActivateActCtx([In] IntPtr hActCtx, out IntPtr lpCookie);

		[DllImport("Kernel32.dll")]
		private static extern bool DeactivateActCtx(Int32 x, [In] IntPtr hActCtx);

		[DllImport("Kernel32.dll")]
		private static extern void ReleaseActCtx([In] IntPtr hActCtx);

		/// <summary>
		/// CreateActCtxW reports failure as -1, which this handle type treats as invalid.
		/// ReleaseHandle runs when the handle is disposed or finalized.
		/// </summary>
		private sealed class ContexHandle : SafeHandleMinusOneIsInvalid
		{
			public ContexHandle(IntPtr handle)
				: base(true)
			{
				SetHandle(handle);
			}

			protected override bool ReleaseHandle()
			{
				ReleaseActCtx(handle);
				return true;
			}
		}

		private ContexHandle m_contextHandle;
		private IntPtr m_cookie;

		/// <summary>
		/// Инициализирует экземпляр класса <see cref="ContextActivation"/>.
		/// </summary>
		/// <param name="manifestName">Путь к манифесту или интерфейсу сборки.</param>
		public ContextActivation(String manifestName)
		{
			ACTCTX newcontext = new ACTCTX()
				{
					cbSize = Marshal.SizeOf(typeof(ACTCTX)),
					lpSource = manifestName
				};

			// The result is wrapped at once so that the context is released even if activation
			// fails afterwards.
			m_contextHandle = new ContexHandle(CreateActCtxW(ref newcontext));
			if (m_contextHandle.IsInvalid)
			{
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}
			m_cookie = IntPtr.Zero;
			if (!ActivateActCtx(m_contextHandle.DangerousGetHandle(), out m_cookie))
			{
				// Deactivation is not needed.
				Dispose();
				// The error still comes from ActivateActCtx: the imports that Dispose calls lack
				// SetLastError, so they do not overwrite the saved error.
				Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
			}
		}

		/// <summary>
		/// Освобождает все ресурсы, используемые данным экземпляром <see cref="ContextActivation"/>.
		/// </summary>
		public void Dispose()
		{
			// The cookie is zero after a failed activation or an earlier Dispose, and then
			// deactivation is skipped.
			if (m_cookie != IntPtr.Zero)
			{
				// The first argument is the flags value 0. Deactivation must come before the
				// handle is disposed below.
				DeactivateActCtx(0, m_cookie);
			}
			m_cookie = IntPtr.Zero;
			if (m_contextHandle != null)
			{
				m_contextHandle.Dispose();
			}
			m_contextHandle = null;
		}
	}
}
