/*
 * Base for per-session managers that hold their owning UserSession and live as remoting objects
 * with an unlimited lease. They share one Dispose path. Dispose sets m_disposed before calling the
 * virtual Dispose(bool), so an override runs at most once and sees the flag already set. Close
 * makes the same call.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    internal abstract class ServiceHandlerManagerBase :
        MarshalByRefObject,
        IDisposable
    {
        private readonly UserSession m_owner;

        /// <summary>
        /// Subclasses read this flag to refuse work after disposal, as the report lookup does under
        /// its lock.
        /// </summary>
        [NonSerialized]
        protected bool m_disposed;

        public ServiceHandlerManagerBase(UserSession userSession)
        {
            m_owner = userSession;
        }

        protected bool Disposed
        {
            get
            {
                return m_disposed;
            }
        }

        public UserSession Owner
        {
            get
            {
                return m_owner;
            }
        }

        /// <summary>
        /// Default for managers that track no views, returning a new empty list on each read.
        /// </summary>
        public virtual IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                return new List<OpenedViewInfo>();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Основной метод освобождения ресурсов.
        /// </summary>
        public void Dispose()
        {
            if (!m_disposed)
            {
                m_disposed = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        #endregion

        /// <summary>
        /// A null lease keeps the remote object alive until it is disconnected, instead of letting
        /// it expire after the default lease time.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Virtual method for the dispose operation.
        /// </summary>
        /// <param name="disposing">An indication wether to clean only unmanaged or managed resourses as well.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Технологический метод закрытия.
        /// </summary>
        public void Close()
        {
            Dispose();
        }
    }
}
