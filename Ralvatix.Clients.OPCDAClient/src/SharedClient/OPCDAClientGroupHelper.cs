/*
 * Binds a group's tag list to one server-side OPCGroup and turns server results into ItemData and
 * AttributesData callbacks. The constructor indexes the tags by item id, used for writes, and by
 * client id, used for data-change notifications. Values arrive either asynchronously through
 * DataCallback into DataChange, or by polling through SyncUpdateInThread, which reads items only
 * when async mode is off and UpdateRate is non-zero, and reads attributes on start or
 * periodically, each throttled by its own last-update time. Enabled and UpdateRate setters call
 * into the owner at once; the attribute settings only change fields read by the next poll.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCDAClient.SharedClient
{
    internal sealed class OPCDAClientGroupHelper
    {
        #region TagInfo Class
        /// <summary>
        /// ItemId is the tag name used by callers, ClientId keys incoming data changes, and
        /// ServerId is the id passed to the owner's reads and writes.
        /// </summary>
        internal class TagInfo
        {
            public string ItemId;
            public int ClientId;
            public int ServerId;
        }

        /// <summary>
        /// Forwards only master quality, master error and the item states; the group and
        /// transaction id are dropped.
        /// </summary>
        internal class DataCallback : OPCDADataCallback
        {
            private readonly OPCDAClientGroupHelper m_owner;

            public DataCallback(OPCDAClientGroupHelper owner)
            {
                m_owner = owner;
            }

            public override void OnDataChange(OPCGroup group,
               int transactionId, int masterQuality, int masterError, OPCItemState[] itemValues)
            {
                m_owner.DataChange(masterQuality, masterError, itemValues);
            }
        }
        #endregion

        /// <summary>
        /// The list order is the index order used by sync reads: states[i] and attributes[i] are
        /// matched to tagInfos[i] by position.
        /// </summary>
        public OPCDAClientGroupHelper(OPCDAClient owner, OPCGroup group,
           OPCDAClientGroupData data, List<TagInfo> tagInfos, OPCProperty[][] attributes)
        {
            m_owner = owner;
            m_group = group;
            m_data = data;

            m_isLoadAttributesOnStart = data.IsLoadAttributesOnStart;
            m_isUpdateAttributes = data.IsUpdateAttributes;

            m_updateRate = data.UpdateRate;
            m_attributesUpdateRate = data.AttributesUpdateRate;

            m_tagInfos = tagInfos;
            m_attributes = attributes;

            m_itemIdToTagInfo = new Dictionary<string, TagInfo>(m_tagInfos.Count);
            m_clientIdToTagInfo = new Dictionary<int, TagInfo>(m_tagInfos.Count);

            // Duplicate keys overwrite earlier ones, e.g. two tags with ItemId "A" leave writes to
            // "A" using the later tag's ServerId, while both stay in m_tagInfos.
            for (int ii = 0; ii < m_tagInfos.Count; ii++)
            {
                m_itemIdToTagInfo[m_tagInfos[ii].ItemId] = m_tagInfos[ii];
                m_clientIdToTagInfo[m_tagInfos[ii].ClientId] = m_tagInfos[ii];
            }
        }

        public bool Enabled
        {
            get
            {
                lock (this)
                {
                    return m_enabled;
                }
            }
            set
            {
                lock (this)
                {
                    m_enabled = value;
                }

                // No change check: setting true twice calls ActivateGroup twice, with the data's
                // source and the current async flag.
                if (value)
                {
                    m_owner.ActivateGroup(m_group, m_data.DataSource, IsUseAsyncUpdate);
                    return;
                }

                m_owner.DeactivateGroup(m_group);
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
                lock (this)
                {
                    m_updateRate = value;
                }

                // Forwarded to the owner on every assignment; the stored value also throttles item
                // polling.
                m_owner.SetGroupUpdateRate(m_group, value);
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
                lock (this)
                {
                    // Only stored; takes effect on the next attribute poll's throttle check.
                    m_attributesUpdateRate = value;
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
                lock (this)
                {
                    m_isUpdateAttributes = value;
                }
            }
        }

        public OPCGroup Group
        {
            get { return m_group; }
        }

        /// <summary>
        /// True routes values through DataCallback and enables AsyncRefresh; false makes
        /// SyncUpdateInThread poll items.
        /// </summary>
        public bool IsUseAsyncUpdate { get; set;  }

        public int[] GetServerIds()
        {
            if (m_tagInfos == null)
            {
                return null;
            }

            // Order matches m_tagInfos and GetItemIds, so both arrays line up by index.
            int[] serverIds = new int[m_tagInfos.Count];

            for (int ii = 0; ii < serverIds.Length; ii++)
            {
                serverIds[ii] = m_tagInfos[ii].ServerId;
            }

            return serverIds;
        }

        public int[] WriteItems(ItemData[] itemData)
        {
            // The three arrays stay parallel to itemData so the returned error codes line up with
            // the input entries.
            int[] serverIds = new int[itemData.Length];
            string[] itemIds = new string[itemData.Length];
            object[] values = new object[itemData.Length];

            for (int ii = 0; ii < itemData.Length; ii++)
            {
                TagInfo tagInfo;

                if (!m_itemIdToTagInfo.TryGetValue(itemData[ii].ItemId, out tagInfo))
                {
                    if (OPCClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
                    {
                        OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, $"OPCDA Клиент - не найден тег с именем '{itemData[ii].ItemId}' для записи в группу {m_owner.FormatGroupName(m_group)}");
                    }

                    // An unknown tag is still sent, with id -1 and a null value, so positions are
                    // kept; e.g. items "A" and "B" with only "A" known give ids [sA, -1].
                    serverIds[ii] = -1;
                    values[ii] = null;
                }
                else
                {
                    serverIds[ii] = tagInfo.ServerId;
                    values[ii] = itemData[ii].Value;
                }

                itemIds[ii] = itemData[ii].ItemId;
            }

            // синхронная запись полученных тегов
            int[] errors = m_owner.SyncWriteItems(m_group, itemIds, serverIds, values);

            // Когда возвращаются нулевые ошибки, значит сервер завершил свою работу
            // и не важно, сколько запрашивалось тегов в строке.
            if (errors == null
                && OPCClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
            {
                OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, $"OPCDA Клиент - WriteItems - сервер завершил свою работу {m_owner.FormatServerName()}");
            }

            return errors;
        }

        public void AsyncRefresh(OPCDataSource source)
        {
            // A no-op in polling mode.
            if (IsUseAsyncUpdate)
            {
                m_owner.AsyncRefreshItems(m_group, source);
            }
        }

        /// <summary>
        /// Cинхронно обновляет значения тегов и их атрибутов.
        /// Если установлены данные типа OPCDataSource.Device - данные читаются непосредственно с устройства.
        /// Если OPCDataSource.Cache, то читаются не из устройства, а из буфера сервера.
        /// </summary>
        public void SyncUpdateInThread()
        {
            // синхронно обновить элементы группы (если нужно).
            if (!IsUseAsyncUpdate
                && UpdateRate != 0)
            {
                // An UpdateRate of 0 turns item polling off.
                SyncItemsUpdateInThread();
            }

            if (m_isLoadAttributesOnStart || m_isUpdateAttributes)
            {
                // The start-load flag clears once an attribute read returns true, which covers
                // success and a stopped server; a throttled pass or an exception returns false, so
                // the start load is tried again next pass.
                m_isLoadAttributesOnStart = !SyncAttributesUpdateInThread();
            }
        }

        private void DataChange(
            int masterQuality,
            int masterError,
            OPCItemState[] itemValues)
        {
            // Only tags with a known client id are added, so the list can be shorter than
            // itemValues.
            var notificationArray = new List<ItemData>(itemValues.Length);

            // обновление каждого тега в группе.  
            for (int ii = 0; ii < itemValues.Length; ii++)
            {
                TagInfo tagInfo;

                if (m_clientIdToTagInfo.TryGetValue(itemValues[ii].ClientId, out tagInfo))
                {
                    string itemId = tagInfo.ItemId;

                    notificationArray.Add(new ItemData
                    {
                        ItemId = itemId,
                        Timestamp = itemValues[ii].Timestamp,
                        Quality = itemValues[ii].Quality,
                        Value = itemValues[ii].Value,
                        ErrorCode = itemValues[ii].ErrorCode
                    });

                    // Entries with a non-zero error code are still delivered; the error is only
                    // traced.
                    if (itemValues[ii].ErrorCode != 0
                        && OPCClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Information))
                    {
                        OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, $"OPCDA Клиент - ошибка ({itemValues[ii].ErrorCode}) чтения тега '{itemId}' из группы {m_owner.FormatGroupName(m_group.Name)}");
                    }
                }
                else if (OPCClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Error))
                {
                    OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, $"OPCDA Клиент - не найден клиентский идентификатор {itemValues[ii].ClientId} из группы {m_owner.FormatGroupName(m_group.Name)}");
                }
            }

            if (m_data.Callback != null)
            {
                m_data.Callback.OnItemsChanged(notificationArray, masterQuality, masterError, null);
            }
        }

        private void SyncItemsUpdateInThread()
        {
            // Skips when no more than UpdateRate milliseconds have passed; e.g. with 1000, a read
            // 800 ms ago skips and one 1200 ms ago reads. Abs turns a negative span from a clock
            // moved backwards into a positive one.
            if (Math.Abs((DateTime.UtcNow - m_lastUpdateTagsTime).TotalMilliseconds) <= UpdateRate)
            {
                return;
            }

            ItemData[] values = new ItemData[m_tagInfos.Count];
            
            // синхронное чтение тегов.        
            try
            {
                // Ids go in m_tagInfos order and the returned states are mapped back by the same
                // index.
                OPCItemState[] states = m_owner.SyncReadItemsInThread(m_group, m_data.DataSource, GetItemIds(), GetServerIds());

                // Когда возвращаются нулевые значения, значит сервер завершил свою работу
                // (и он на это не имеет право, может быть...) или не важно, сколько запрашивалось тегов
                if (states == null)
                {
                    if (OPCClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                    {
                        OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, $"OPCDA Клиент - SyncItemsUpdateInThread - сервер завершил свою работу {m_owner.FormatServerName()}");
                    }

                    // Returns before the last-update time is set, so the next call reads again
                    // without waiting.
                    return;
                }

                // обновление данных.
                for (int ii = 0; ii < states.Length; ii++)
                {
                    // If fewer states come back than tags, the remaining entries of values stay
                    // null.
                    values[ii] = new ItemData
                    {
                        ItemId = m_tagInfos[ii].ItemId,
                        Timestamp = states[ii].Timestamp,
                        Quality = states[ii].Quality,
                        Value = states[ii].Value,
                        ErrorCode = states[ii].ErrorCode
                    };
                }

                // сообщение клиенту данных.
                if (m_data.Callback != null)
                {
                    m_data.Callback.OnItemsChanged(values, 0, 0, null);
                }
            }
            catch (Exception e)
            {
                if (m_data.Callback != null)
                {
                    // Failure is reported as null values with master quality and error 1 plus the
                    // exception; the time below is still updated, so the retry waits a full
                    // UpdateRate.
                    m_data.Callback.OnItemsChanged(null, 1, 1, e);
                }
            }

            m_lastUpdateTagsTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Cинхронно обновляет атрибуты тегов.
        /// </summary>
        /// <returns></returns>
        private bool SyncAttributesUpdateInThread()
        {
            string[] itemIds;
            // Same throttle as item polling, using AttributesUpdateRate and its own timestamp.
            TimeSpan dt = DateTime.UtcNow - m_lastUpdateAttributesTime;

            if (Math.Abs(dt.TotalMilliseconds) <= AttributesUpdateRate)
            {
                return false;
            }

            // только запрос тегов, доступных в группе.
            itemIds = new string[m_tagInfos.Count];

            for (int ii = 0; ii < m_tagInfos.Count; ii++)
            {
                itemIds[ii] = m_tagInfos[ii].ItemId;
            }

            // синхронное чтение атрибутов тегов.        
            try
            {
                // Passes the group name rather than the group, with each tag's requested
                // properties from m_attributes.
                OPCPropertyState[][] properties = m_owner.SyncReadAttributesInThread(m_group.Name, itemIds, m_attributes);

                // Когда возвращаются NULL значения, значит сервер завершил свою работу
                // и не важно, сколько запрашивалось тегов в строке.
                if (properties == null)
                {
                    if (OPCClientLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Verbose))
                    {
                        OPCClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, $"OPCDA Клиент - SyncAttributesUpdateInThread - сервер завершил свою работу {m_owner.FormatServerName()}");
                    }

                    // Counts as done, so the start-load flag clears, but the timestamp is not set
                    // and the next periodic read is not throttled.
                    return true;
                }

                AttributesData[] values = new AttributesData[m_tagInfos.Count];

                // обновление данных по атрибуту
                for (int ii = 0; ii < properties.Length; ii++)
                {
                    if (properties[ii] != null)
                    {
                        values[ii] = new AttributesData {
                            ItemId = m_tagInfos[ii].ItemId,
                            Attributes = new AttributeData[properties[ii].Length]
                        };

                        for (int jj = 0; jj < properties[ii].Length; jj++)
                        {
                            // Attribute ids come from the requested property list
                            // m_attributes[ii][jj], matched by position with the returned state.
                            values[ii].Attributes[jj] = new AttributeData
                            {
                                Id = m_attributes[ii][jj].Id,
                                Value = properties[ii][jj].Value,
                                ErrorCode = properties[ii][jj].ErrorCode
                            };
                        }
                    }
                    else
                    {
                        // A tag without results still gets an entry, with null Attributes, so
                        // values keeps one slot per tag.
                        values[ii] = new AttributesData { ItemId = m_tagInfos[ii].ItemId, Attributes = null };
                    }
                }

                // сообщение клиенту доступных атрибутов.
                if (m_data.Callback != null)
                {
                    m_data.Callback.OnAttributesChanged(values, null);
                }

                // Set only after a successful read and callback, so failures are retried on the
                // next pass.
                m_lastUpdateAttributesTime = DateTime.UtcNow;
                return true;
            }
            catch (Exception e)
            {
                if (m_data.Callback != null)
                {
                    m_data.Callback.OnAttributesChanged(null, e);
                }
            }

            // Reached only after an exception, which was reported through the callback with null
            // values.
            return false;
        }

        private string[] GetItemIds()
        {
            if (m_tagInfos == null)
            {
                return null;
            }

            string[] itemIds = new string[m_tagInfos.Count];

            for (int ii = 0; ii < itemIds.Length; ii++)
            {
                itemIds[ii] = m_tagInfos[ii].ItemId;
            }

            return itemIds;
        }

        private readonly OPCDAClient m_owner;
        private readonly OPCDAClientGroupData m_data;
        private readonly OPCGroup m_group;

        private readonly List<TagInfo> m_tagInfos;
        /// <summary>
        /// Built once in the constructor; used by WriteItems to find a tag by name.
        /// </summary>
        private readonly Dictionary<string, TagInfo> m_itemIdToTagInfo;
        /// <summary>
        /// Used by DataChange to map a notification's client id back to the tag.
        /// </summary>
        private readonly Dictionary<int, TagInfo> m_clientIdToTagInfo;
        private readonly OPCProperty[][] m_attributes;
        
        private bool m_enabled = true;
        private int m_updateRate;
        private int m_attributesUpdateRate;
        private bool m_isLoadAttributesOnStart;
        private bool m_isUpdateAttributes;
        /// <summary>
        /// MinValue makes the first item and attribute polls always due.
        /// </summary>
        private DateTime m_lastUpdateTagsTime = DateTime.MinValue;
        private DateTime m_lastUpdateAttributesTime = DateTime.MinValue;
    }
}
