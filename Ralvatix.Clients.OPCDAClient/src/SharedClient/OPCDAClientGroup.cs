/*
 * Public handle for one tag group of a shared OPC DA client: it keeps its own copy of Enabled, the
 * update rates and the attribute-update flag, seeded from the group data, and forwards each change
 * to the helper currently attached. The owner attaches or replaces that helper through Initialize,
 * which pushes the stored settings into it, so values set before a helper exists still reach the
 * server. Refresh, write and sync-update calls read the helper under the lock and call it outside,
 * doing nothing or returning null while no helper is attached. Dispose asks the owner to remove
 * the group.
 */
using System;

namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    public sealed class OPCDAClientGroup : IDisposable
    {
        private readonly OPCDAClient m_owner;
        /// <summary>
        /// Null until the owner calls Initialize; may be swapped later, so every use first copies
        /// it under the lock.
        /// </summary>
        private OPCDAClientGroupHelper m_helper;

        /// <summary>
        /// Starts true regardless of the data, unlike the other settings copied in the constructor.
        /// </summary>
        private bool m_enabled = true;
        private int m_updateRate;
        private int m_attributesUpdateRate;
        private bool m_isUpdateAttributes;

        internal OPCDAClientGroup(OPCDAClient owner, OPCDAClientGroupData data)
        {
            m_owner = owner;
            Data = data;

            // инициализация параметров значениями из data.
            m_updateRate = data.UpdateRate;
            m_attributesUpdateRate = data.AttributesUpdateRate;
            m_isUpdateAttributes = data.IsUpdateAttributes;
        }

        public bool Enabled
        {
            get
            {
                // All settings and the helper reference share the lock on this instance, so a
                // setter's stored value and the helper it forwards to are taken together.
                lock (this)
                {
                    return m_enabled;
                }
            }

            set
            {
                OPCDAClientGroupHelper helper;

                lock (this)
                {
                    m_enabled = value;
                    helper = m_helper;
                }

                // The helper is called outside the lock, so its calls into the owner do not run
                // while this group is locked.
                if (helper != null)
                {
                    helper.Enabled = value;
                }
            }
        }

        public int UpdateRate
        {
            get
            {
                lock (this)
                {
                    return m_updateRate;
                }
            }

            set
            {
                OPCDAClientGroupHelper helper;

                lock (this)
                {
                    m_updateRate = value;
                    helper = m_helper;
                }

                if (helper != null)
                {
                    helper.UpdateRate = value;
                }
            }
        }

        public int AttributesUpdateRate
        {
            get
            {
                lock (this)
                {
                    return m_attributesUpdateRate;
                }
            }

            set
            {
                OPCDAClientGroupHelper helper;

                lock (this)
                {
                    m_attributesUpdateRate = value;
                    helper = m_helper;
                }

                if (helper != null)
                {
                    helper.AttributesUpdateRate = value;
                }
            }
        }

        public bool IsUpdateAttributes
        {
            get
            {
                lock (this)
                {
                    return m_isUpdateAttributes;
                }
            }

            set
            {
                OPCDAClientGroupHelper helper;

                lock (this)
                {
                    m_isUpdateAttributes = value;
                    helper = m_helper;
                }

                if (helper != null)
                {
                    helper.IsUpdateAttributes = value;
                }
            }
        }

        /// <summary>
        /// Содержит данные.
        /// </summary>
        public OPCDAClientGroupData Data { get; private set; }

        public void AsyncRefresh(OPCDataSource source)
        {
            OPCDAClientGroupHelper moduleGroup;

            lock (this)
            {
                moduleGroup = m_helper;
            }

            if (moduleGroup != null)
            {
                moduleGroup.AsyncRefresh(source);
            }
        }

        /// <summary>
        /// Returns null both when no helper is attached and when the helper reports that the server
        /// has stopped; otherwise one error code per entry of itemData.
        /// </summary>
        public int[] WriteItems(ItemData[] itemData)
        {
            OPCDAClientGroupHelper helper;

            lock (this)
            {
                helper = m_helper;
            }

            if (helper == null)
            {
                return null;
            }

            return helper.WriteItems(itemData);
        }

        /// <summary>
        /// Возвращает имя сервера для отладки.
        /// </summary>
        public string GetServerName()
        {
            return m_owner.FormatServerName();
        }

        /// <summary>
        /// Возвращает имя группы тегов для отладки.
        /// </summary>
        public string GetGroupName()
        {
            return m_owner.FormatGroupName(Data.Name);
        }

        #region Internal Functions

        internal void SyncUpdateInThread()
        {
            OPCDAClientGroupHelper helper;

            lock (this)
            {
                helper = m_helper;
            }

            // A detached or disabled group skips the poll entirely.
            if (helper != null && Enabled)
            {
                helper.SyncUpdateInThread();
            }
        }

        /// <summary>
        /// Called by the owner to attach a new helper or detach with null; the previous helper is
        /// handed back through oldHelper so the caller can deal with it.
        /// </summary>
        internal void Initialize(OPCDAClientGroupHelper helper, ItemAddResult[] results, out OPCDAClientGroupHelper oldHelper)
        {
            lock (this)
            {
                oldHelper = m_helper;

                // обновление вспомогательного объекта.
                m_helper = helper;
            }

            // Settings are pushed after the lock is released; each assignment runs the helper
            // setter, so Enabled activates or deactivates the server group and UpdateRate is sent
            // to the server.
            if (helper != null)
            {
                // обновление вспомогательного объекта.
                helper.Enabled = Enabled;
                helper.UpdateRate = UpdateRate;
                helper.AttributesUpdateRate = AttributesUpdateRate;
                helper.IsUpdateAttributes = IsUpdateAttributes;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Removal failures are only traced at Information level and never rethrown, so Dispose can
        /// be called during shutdown without failing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                m_owner.RemoveGroup(this);
            }
            catch (Exception e)
            {
                Ralvatix.Clients.OPCClient.OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, e);
            }
        }
        #endregion
    }
}
