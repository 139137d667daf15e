/*
 * Base class for per-session managers. It holds the owning ApplicationService, which must not be
 * null, and a disposed flag. It also supplies an empty OpenedViews and a no-op DisposeView for
 * subclasses to override. Dispose runs its work only once, and Close is the same call. Like
 * ReportEntry, the manager is a remoting object with an infinite lease.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers {
	internal abstract class ServiceHandlerManagerBase : MarshalByRefObject, IDisposable {
		private readonly ApplicationService m_owner;

		[NonSerialized]
		protected bool m_disposed;

		protected ServiceHandlerManagerBase(ApplicationService owner) {
			ConstraintUtilities.NotNull(owner, "owner");
			m_owner = owner;
		}
		
		/// <summary>
		/// Получает значение, указывающее, разрушен ли менеджер.
		/// </summary>
		protected bool Disposed {
			get { return m_disposed; }
		}

		/// <summary>
		/// Получает владельца данного провайдера.
		/// </summary>
		public ApplicationService Owner {
			get { return m_owner; }
		}

		/// <summary>
		/// Получает список открытых окон
		/// </summary>
		public virtual IEnumerable<OpenedViewInfo> OpenedViews {
			get { return Enumerable.Empty<OpenedViewInfo>(); }
		}

		public virtual  void DisposeView(OpenedViewInfo view) {
			
		}
		#region IDisposable Members

		public void Dispose() {
			// A second call does nothing. The flag is set before the virtual Dispose(true), so
			// overrides already see it as true.
			if (!m_disposed) {
				m_disposed = true;

				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		#endregion

		#region MarshalByRefObject members
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
		public override object InitializeLifetimeService() {
			return null;
		}
		#endregion

		protected virtual void Dispose(bool disposing) {
		}
		
		/// <summary>
		/// Alias for Dispose, so closing and disposing have the same effect.
		/// </summary>
		public void Close() {
			Dispose();
		}
	}
}
