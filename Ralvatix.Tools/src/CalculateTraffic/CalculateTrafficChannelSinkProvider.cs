/*
 * A client channel sink provider that puts a CalculateTrafficChannelSink in front of the next
 * provider's sink and keeps traffic totals keyed by method and type. Sinks report sizes through
 * AddInputTraffic and AddOutputTraffic; each size is added both to a running total and to a
 * per-minute total. A one-minute timer snapshots all four dictionaries, clears the per-minute
 * ones, and writes the results to the system log when Information tracing is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using IMessage=System.Runtime.Remoting.Messaging.IMessage;
using IChannelSender=System.Runtime.Remoting.Channels.IChannelSender;
using IClientChannelSink=System.Runtime.Remoting.Channels.IClientChannelSink;
using IClientChannelSinkProvider=System.Runtime.Remoting.Channels.IClientChannelSinkProvider;
using Timer=System.Timers.Timer;
using System.Timers;

namespace Ralvatix.Tools.CalculateTraffic
{
    public sealed class CalculateTrafficChannelSinkProvider : IClientChannelSinkProvider
    {
        /// <summary>
        /// 60000 ms gives one publish per minute, so the per-minute figures cover the interval
        /// since the previous tick.
        /// </summary>
        private readonly Timer m_timer = new Timer(60000);
        private readonly Dictionary<string, long> m_inputMessages = new Dictionary<string, long>();
        private readonly Dictionary<string, long> m_outputMessages = new Dictionary<string, long>();

        private Dictionary<string, long> m_inputMessagesOnTime = new Dictionary<string, long>();
        private Dictionary<string, long> m_outputMessagesOnTime = new Dictionary<string, long>();

        public CalculateTrafficChannelSinkProvider()
        {
            m_timer.Start();
            m_timer.Elapsed += OnTimerElapsed;
        }

        public void AddInputTraffic(long size, IMessage msg)
        {
            ProcessMessage(msg, size, m_inputMessages, m_inputMessagesOnTime);
        }

        public void AddOutputTraffic(long size, IMessage msg)
        {
            ProcessMessage(msg, size, m_outputMessages, m_outputMessagesOnTime);
        }

        #region Implementation of IClientChannelSinkProvider

        /// <summary>
        /// Providers form a chain: Next builds its sink first, and that sink becomes this sink's
        /// NextChannelSink. With no Next, the sink has no successor and returns the request unsent.
        /// </summary>
        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink nextSink = null;

            if (Next != null)
            {
                nextSink = Next.CreateSink(channel, url, remoteChannelData);
            }

            return new CalculateTrafficChannelSink(this, nextSink);
        }

        public IClientChannelSinkProvider Next { get; set; }
        #endregion

        #region Statistics publish

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so each dictionary is copied under its own lock,
        /// the same one WriteValue takes. Logging then works on the copies while holding no lock.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            Dictionary<string, long> inputMessages;
            lock (m_inputMessages)
            {
                // Running totals are copied but never cleared, so they accumulate for the life of
                // the provider.
                inputMessages = new Dictionary<string, long>(m_inputMessages);
            }

            Dictionary<string, long> outputMessages;
            lock (m_outputMessages)
            {
                outputMessages = new Dictionary<string, long>(m_outputMessages);
            }

            Dictionary<string, long> inputMessagesOnTime;
            // The per-minute dictionary is copied and cleared inside the lock so writers never
            // add to a snapshot being published.
            lock (m_inputMessagesOnTime)
            {
                inputMessagesOnTime = new Dictionary<string, long>(m_inputMessagesOnTime);
                m_inputMessagesOnTime.Clear();
            }

            Dictionary<string, long> outputMessagesOnTime;
            lock (m_outputMessagesOnTime)
            {
                outputMessagesOnTime = new Dictionary<string, long>(m_outputMessagesOnTime);
                m_outputMessagesOnTime.Clear();
            }

            // The snapshots and clears above happen even when tracing is off, so per-minute
            // figures from that interval are dropped rather than carried over.
            if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
            {
                PublishMessages(string.Format("Входящий трафик в минуту: {0}", GetSum(inputMessagesOnTime)), inputMessagesOnTime);
                PublishMessages(string.Format("Исходящий трафик в минуту: {0}", GetSum(outputMessagesOnTime)), outputMessagesOnTime);
                PublishMessages(string.Format("Входящий трафик: {0}", GetSum(inputMessages)), inputMessages);
                PublishMessages(string.Format("Исходящий трафик: {0}", GetSum(outputMessages)), outputMessages);
            }
        }

        #endregion

        private static void ProcessMessage(IMessage msg, long size, IDictionary<string, long> messages, IDictionary<string, long> messagesOnTime)
        {
            // Для ответного сообщения - происходит какая-то ошибка, просто пропускаем
            if (msg == null)
            {
                return;
            }

            // Keys come from the remoting message properties. The type name is cut at the first
            // ',' or '+', so "Ns.Svc+Inner, Asm" becomes "Ns.Svc" and a call to Get yields
            // "Method: Get, Type: Ns.Svc".
            var methodName = (string)msg.Properties["__MethodName"];
            var typeNameTrunc = ((string)msg.Properties["__TypeName"]).TakeWhile(ch => ch != ',' && ch != '+');
            var key = string.Format("Method: {0}, Type: {1}", methodName, new string(typeNameTrunc.ToArray()));

            // GetService calls are keyed further by their arguments. Aggregate starts from an
            // empty string, so arguments a and b append " , Args: , a, b".
            if (methodName == "GetService")
            {
                var parameters = (object[])msg.Properties["__Args"];
                key += string.Format(" , Args: {0}", parameters.Aggregate(string.Empty, ((str, item) => string.Format("{0}, {1}", str, item))));
            }

            WriteValue(key, messages, size);
            WriteValue(key, messagesOnTime, size);
        }

        private static void WriteValue(string key, IDictionary<string, long> messages, long size)
        {
            lock (messages)
            {
                long value;
                // A missing key starts at zero, and sizes are summed per key.
                if (!messages.TryGetValue(key, out value))
                {
                    value = 0;
                }
                messages[key] = value + size;
            }
        }

        private static void PublishMessages(string descr, ICollection<KeyValuePair<string, long>> messages)
        {
            // An empty snapshot writes no log entry.
            if (messages.Count < 1)
                return;

            var sb = new StringBuilder(Environment.NewLine);
            // Lines are ordered largest total first, one "key - size" line each.
            foreach (var item in messages.OrderByDescending(item => item.Value))
            {
                sb.AppendLine(StringUtilities.Format("{0} - {1}", item.Key, item.Value));
            }

            Log.System.TraceData(TraceEventType.Information, 0, 
                StringUtilities.Format("{0} : {1}", descr, sb.ToString()));
        }

        private static long GetSum(IDictionary<string, long> dictionary)
        {
            if (dictionary.Values.Count <= 0)
            {
                return 0;
            }
            return dictionary.Values.Sum();
        }
    }
}
