/*
 * Counts the sizes of remoting messages per method-and-type key and traces the counts once a
 * minute. Callers report each message through AddInputTraffic or AddOutputTraffic. ProcessMessage
 * builds the key, and WriteValue adds the size both to a running total and to a per-minute
 * dictionary. A one-minute timer copies all four dictionaries under their own locks and empties
 * the per-minute ones. When the trace switch allows Information, it publishes the per-minute and
 * total sums, with per-key lines sorted largest first. CreateSink chains the provider into a
 * client sink chain, handing the new sink whatever sink Next builds.
 */
namespace Ralvatix.SCADA.WebControl.Process
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.Remoting.Channels;
  using System.Runtime.Remoting.Messaging;
  using System.Text;
  using System.Threading;
  using System.Timers;

  using Ralvatix.ObjectModel.Server;
  using Ralvatix.Tools.Utilities;

  using Timer = System.Timers.Timer;

  public sealed class CalculateTrafficChannelSinkProvider : IClientChannelSinkProvider
  {
    /// <summary>
    /// The interval is 60,000 ms. Elapsed runs on a thread-pool thread, which is why every
    /// dictionary access below happens under a lock.
    /// </summary>
    private readonly Timer m_timer = new Timer(1000 * 60);
    /// <summary>
    /// Running totals per key, keyed by the string ProcessMessage builds. Each dictionary is
    /// guarded by locking the dictionary object itself.
    /// </summary>
    private readonly Dictionary<string, long> m_inputMessages = new Dictionary<string, long>();
    private readonly Dictionary<string, long> m_outputMessages = new Dictionary<string, long>();
    /// <summary>
    /// Per-minute counts with the same keys. They are emptied each time the timer fires.
    /// </summary>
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

    public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
    {
      // With no Next provider, the new sink is created with a null next sink.
      IClientChannelSink next = null;
      if (Next != null)
        next = Next.CreateSink(channel, url, remoteChannelData);
      return new CalculateTrafficChannelSink(this, next);
    }

    public IClientChannelSinkProvider Next
    {
      get;
      set;
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs e)
    {
      Dictionary<string, long> inputMessages, outputMessages, inputMsgOT, outputMsgOT;
      lock (m_inputMessages)
        inputMessages = new Dictionary<string, long>(m_inputMessages);
      lock (m_outputMessages)
        outputMessages = new Dictionary<string, long>(m_outputMessages);
      // The per-minute dictionary is emptied in place, so the next minute counts from
      // zero. The running totals are never reset.
      lock (m_inputMessagesOnTime)
      {
        inputMsgOT = new Dictionary<string, long>(m_inputMessagesOnTime);
        m_inputMessagesOnTime.Clear();
      }
      lock (m_outputMessagesOnTime)
      {
        outputMsgOT = new Dictionary<string, long>(m_outputMessagesOnTime);
        m_outputMessagesOnTime.Clear();
      }

      if (RemoteErrorPublisher.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Information))
      {
        PublishMessages(String.Format("Входящий трафик в минуту: {0}", GetSum(inputMsgOT)), inputMsgOT);
        PublishMessages(String.Format("Исходящий трафик в минуту: {0}", GetSum(outputMsgOT)), outputMsgOT);

        PublishMessages(String.Format("Входящий трафик: {0}", GetSum(inputMessages)), inputMessages);
        PublishMessages(String.Format("Исходящий трафик: {0}", GetSum(outputMessages)), outputMessages);
      }
    }


    private static void ProcessMessage(IMessage msg, long size, IDictionary<string, long> messages, IDictionary<string, long> messagesOnTime)
    {
      // A null message is ignored, so its size is not counted anywhere.
      if (msg == null)
        return;

      var methodName = (string)msg.Properties["__MethodName"];
      // Keeps the type name only up to the first ',' or '+'. For example, "Ns.Outer+Inner, Asm"
      // becomes "Ns.Outer", so nested types share their outer type's key.
      var typeName = ((string)msg.Properties["__TypeName"]).TakeWhile(ch => ch != ',' && ch != '+');

      var key = $"Method: {methodName}, Type: {new string(typeName.ToArray())}";

      if (methodName == "GetService")
      {
        var args = (object[])msg.Properties["__Args"];
        // Each argument is appended after a comma, so the args {a, b} yield " , Args: , a, b".
        // GetService calls with different arguments therefore count under separate keys.
        key += $" , Args: {args.Aggregate(String.Empty, (str, item) => string.Format("{0}, {1}", str, item))}";
      }      

      WriteValue(key, messages, size);
      WriteValue(key, messagesOnTime, size);
    }

    private static void WriteValue(string key, IDictionary<string, long> messages, long size)
    {
      // Locks the same dictionary object that OnTimerElapsed locks, so a snapshot never sees a
      // half-finished update.
      lock (messages)
      {
        long value;
        if (!messages.TryGetValue(key, out value))
          value = 0;
        messages[key] = value + size;
      }
    }

    private static void PublishMessages(string descr, ICollection<KeyValuePair<string, long>> messages)
    {
      // An empty dictionary traces nothing, so quiet minutes leave no trace entry.
      if (messages.Count < 1)
        return;

      var sb = new StringBuilder(Environment.NewLine);
      // Largest byte counts come first. For example, {A:10, B:40} lists B before A.
      foreach (var item in messages.OrderByDescending(item => item.Value))
        sb.AppendLine(StringUtilities.Format("{0} - {1}", item.Key, item.Value));
      RemoteErrorPublisher.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0,
        StringUtilities.Format("{0} : {1}", descr, sb.ToString()));
    }

    private static long GetSum(IDictionary<string, long> dictionary)
    {
      if (dictionary.Values.Count <= 0)
        return 0;
      return dictionary.Values.Sum();
    }


  }
}
