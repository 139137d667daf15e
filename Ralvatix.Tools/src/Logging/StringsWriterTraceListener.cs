using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Ralvatix.Tools.Logging
{
	/// <summary>
	/// Provides a trace listener that writes the output to <see cref="StringBuilder"/>.
	/// </summary>
	public class StringsWriterTraceListener : TraceListener
	{
		/// <summary>
		/// Occurs when the <see cref="MessagesCount"/> property is changed.
		/// </summary>
		public event EventHandler MessagesCounterChanged;

		/// <summary>
		/// Occurs when the IsTraceEnabled property is changed.
		/// </summary>
		public event EventHandler IsTraceEnabledChanged;

		/// <summary>
		/// Structure for storing the messagew in list.
		/// </summary>
		private struct MessageInfo
		{
			/// <summary>
			/// This timestamp is taken in local time when the message is completed, not when the
			/// trace call began.
			/// </summary>
			public readonly DateTime DateTime;
			public readonly string Message;
			public readonly TraceEventType TraceEventType;
			public MessageInfo(string message, TraceEventType traceEventType)
			{
				Message = message;
				TraceEventType = traceEventType;
				DateTime = DateTime.Now;
			}
		}

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <remarks>
		/// The listener is added to the listeners of the specified
		/// trace source if one is given.
		/// </remarks>
		public StringsWriterTraceListener( TraceSource traceSource )
		{
			// Passing null is allowed. The listener then only stores whatever is written to it
			// directly.
			m_traceSource = traceSource;
			if (m_traceSource != null)
			{
				m_traceSource.Listeners.Add( this );
			}
		}

		/// <summary>
		/// String builder for currend trace event.
		/// </summary>
		private StringBuilder m_currentString = new StringBuilder();

		/// <summary>
		/// Current trace event type
		/// </summary>
		private TraceEventType m_currentTraceEventType = TraceEventType.Verbose;

		/// <summary>
		/// All messages.
		/// </summary>
		private readonly List<MessageInfo> m_messages = new List<MessageInfo>(100);

		/// <summary>
		/// Determines if tracing is enabled/disabled.
		/// </summary>
		private bool m_isTraceEnabled = true;

		/// <summary>
		/// Maximum number of messages.
		/// </summary>
		private int m_maximumMessages = 10000;

		/// <summary>
		/// The object for the synchronization.
		/// </summary>
		private readonly object m_sync = new object();

		/// <summary>
		/// The specified Trace source object.
		/// </summary>
		private readonly TraceSource m_traceSource;

		/// <summary>
		/// Gets the trace source of the listener.
		/// </summary>
		public TraceSource TraceSource
		{
			get
			{
				return m_traceSource;
			}
		}

		/// <summary>
		/// Gets the number of stored messages.
		/// </summary>
		public int MessagesCount
		{
			get
			{
				lock (m_sync)
				{
					return m_messages.Count;
				}
			}
		}

		/// <summary>
		/// Get/Set the maximum number of stored messages.
		/// </summary>
		public int MaximumMessages
		{
			get
			{
				return m_maximumMessages;
			}
			set
			{
				bool shouldNotify = false;
				lock (m_sync)
				{
					m_maximumMessages = value;
					// Zero or a negative value resets the limit to the default of 10000 instead of
					// being rejected.
					if (m_maximumMessages < 1)
					{
						m_maximumMessages = 10000;
					}

					// Messages are kept newest first, so cutting from m_maximumMessages onward
					// drops the oldest ones. For example, with 150 messages and a new limit of
					// 100, indices 100..149 are removed.
					if (m_messages.Count > m_maximumMessages)
					{
						m_messages.RemoveRange( m_maximumMessages, m_messages.Count - m_maximumMessages );
						shouldNotify = true;
					}
				}
				if (shouldNotify)
				{
					// The handler is copied to a local and raised outside the lock, so a handler
					// that calls back into the listener cannot deadlock.
					EventHandler onChange = MessagesCounterChanged;
					if (onChange != null)
					{
						onChange( this, EventArgs.Empty );
					}
				}
			}
		}

		/// <summary>
		/// Gets/Sets trace enable/disable.
		/// </summary>
		public bool IsTraceEnabled
		{
			get
			{
				return m_isTraceEnabled;
			}
			set
			{
				lock (m_sync)
				{
					m_isTraceEnabled = value;
					if (!m_isTraceEnabled)
					{
						// A partly built message is thrown away when tracing is disabled, so stale
						// text cannot be glued onto the next message after tracing is enabled
						// again.
						m_currentString = new StringBuilder();
					}
				}
				EventHandler traceEnabledChanged = IsTraceEnabledChanged;
				if (traceEnabledChanged != null)
				{
					traceEnabledChanged( this, EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Clear all messages.
		/// </summary>
		public void ClearMessages()
		{
			lock (m_sync)
			{
				m_messages.Clear();
			}
			EventHandler onChange = MessagesCounterChanged;
			if (onChange != null)
			{
				onChange( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets the timestamp of the specified message.
		/// </summary>
		/// <param name="index">The index of the trace event.</param>
		/// <returns>The trace event message timestamp.</returns>
		public DateTime GetDateTime(int index)
		{
			lock (m_sync)
			{
				// An out-of-range index returns the current time instead of throwing. This also
				// covers an index that went stale because messages were removed concurrently.
				if (index < 0 || index >= m_messages.Count)
				{
					return DateTime.Now;
				}
				return m_messages[index].DateTime;
			}
		}

		/// <summary>
		/// Gets the text of the specified message.
		/// </summary>
		/// <param name="index">The index of the trace event.</param>
		/// <returns>The trace event message.</returns>
		public string GetMessage(int index)
		{
			lock (m_sync)
			{
				if (index < 0 || index >= m_messages.Count)
				{
					return string.Empty;
				}
				return m_messages[index].Message;
			}
		}

		/// <summary>
		/// Gets the type of the specified event.
		/// </summary>
		/// <param name="index">The index of the trace event.</param>
		/// <returns>The type of the specified event.</returns>
		public TraceEventType GetTraceEventType(int index)
		{
			lock (m_sync)
			{
				if (index < 0 || index >= m_messages.Count)
				{
					return TraceEventType.Verbose;
				}
				return m_messages[index].TraceEventType;
			}
		}

		/// <summary>
		/// When overridden in a derived class, writes trace data to the listener specific output.
		/// </summary>
		/// <param name="eventCache">A <see cref="TraceEventCache"/> object that contains the current process ID, thread ID, and stack trace information.</param>
		/// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
		/// <param name="eventType">One of the <see cref="TraceEventType"/> values specifying the type of event that has caused the trace.</param>
		/// <param name="id">A numeric identifier for the event.</param>
		/// <param name="data">The trace data.</param>
		public override void TraceData( TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data )
		{
			// The event type is remembered so the WriteLine that the base class calls next can tag
			// the finished message with it. This field is written without the lock.
			m_currentTraceEventType = eventType;
			base.TraceData( eventCache, source, eventType, id, data );
		}

		/// <summary>
		/// When overridden in a derived class, writes trace data to the listener specific output.
		/// </summary>
		/// <param name="eventCache">A <see cref="TraceEventCache"/> object that contains the current process ID, thread ID, and stack trace information.</param>
		/// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
		/// <param name="eventType">One of the <see cref="TraceEventType"/> values specifying the type of event that has caused the trace.</param>
		/// <param name="id">A numeric identifier for the event.</param>
		/// <param name="data">An array of objects to emit as data.</param>
		public override void TraceData( TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data )
		{
			m_currentTraceEventType = eventType;
			base.TraceData( eventCache, source, eventType, id, data );
		}

		/// <summary>
		/// When overridden in a derived class, writes trace data to the listener specific output.
		/// </summary>
		/// <param name="eventCache">A <see cref="TraceEventCache"/> object that contains the current process ID, thread ID, and stack trace information.</param>
		/// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
		/// <param name="eventType">One of the <see cref="TraceEventType"/> values specifying the type of event that has caused the trace.</param>
		/// <param name="id">A numeric identifier for the event.</param>
		/// <param name="message">A trace data to emit.</param>
		public override void TraceEvent( TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message )
		{
			m_currentTraceEventType = eventType;
			base.TraceEvent( eventCache, source, eventType, id, message );
		}

		/// <summary>
		/// When overridden in a derived class, writes trace data to the listener specific output.
		/// </summary>
		/// <param name="eventCache">A <see cref="TraceEventCache"/> object that contains the current process ID, thread ID, and stack trace information.</param>
		/// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
		/// <param name="eventType">One of the <see cref="TraceEventType"/> values specifying the type of event that has caused the trace.</param>
		/// <param name="id">A numeric identifier for the event.</param>
		/// <param name="format">A format string that contains zero or more format items, which correspond to objects in the args array.</param>
		/// <param name="args">An array of objects to format.</param>
		public override void TraceEvent( TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args )
		{
			m_currentTraceEventType = eventType;
			base.TraceEvent( eventCache, source, eventType, id, format, args );
		}

		/// <summary>
		/// When overridden in a derived class, writes the specified message
		/// to the listener you create in the derived class.
		/// </summary>
		/// <param name="message">A message to write.</param>
		public override void Write( string message )
		{
			lock (m_sync)
			{
				if (!m_isTraceEnabled)
				{
					return;
				}
				m_currentString.Append( message );
			}
		}

		/// <summary>
		/// When overridden in a derived class, writes the specified message
		/// to the listener you create in the derived class,
		/// followed by a line terminator.
		/// </summary>
		/// <param name="message">A message to write.</param>
		public override void WriteLine( string message )
		{
			bool shouldNotify = false;
			lock (m_sync)
			{
				if (!m_isTraceEnabled)
				{
					return;
				}

				// Indented lines continue the newest message, which is at index 0, instead of
				// starting a new one. When there are no messages yet, the text is buffered and
				// becomes part of the next top-level message.
				if (IndentLevel > 0)
				{
					if (m_messages.Count > 0)
					{
						StringBuilder sb = new StringBuilder( m_messages[0].Message );
						sb.AppendLine( message );
						// MessageInfo is an immutable struct, so the entry is replaced. The
						// original timestamp is not kept; the replacement is stamped with the time
						// of this call.
						m_messages[0] = new MessageInfo( sb.ToString(), m_messages[0].TraceEventType );
					}
					else
					{
						m_currentString.AppendLine( message );
					}
				}
				else
				{
					m_currentString.AppendLine( message );
					// Each new message is inserted at index 0, which keeps the list newest first
					// for display.
					m_messages.Insert( 0, new MessageInfo( m_currentString.ToString(), m_currentTraceEventType ) );
					m_currentString = new StringBuilder();
					m_currentTraceEventType = TraceEventType.Verbose;
					// At most one message is added per call, so removing the single oldest entry
					// is enough to keep the count at or below m_maximumMessages.
					if (m_messages.Count > m_maximumMessages)
					{
						m_messages.RemoveAt( m_messages.Count - 1 );
					}
					shouldNotify = true;
				}
			}
			if (shouldNotify)
			{
				EventHandler onChange = MessagesCounterChanged;
				if (onChange != null)
				{
					onChange( this, EventArgs.Empty );
				}
			}
		}
	}
}
