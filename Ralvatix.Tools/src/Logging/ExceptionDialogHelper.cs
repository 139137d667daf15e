/*
 * Gathers what an error dialog needs from either an exception or a plain message: a main message,
 * distinct extra messages and help topics, plus actions that act on them. The exception
 * constructor walks the exception, its inner chain and any CompoundException members, collecting
 * messages and help links. Help opens directly for one topic, otherwise through a context menu
 * whose items route back through OnHelpMenu. Clipboard failures are logged as warnings against the
 * parent control instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;
using System.Text;

namespace Ralvatix.Tools.Logging
{
	class ExceptionDialogHelper
	{
		readonly Exception m_exception;
		readonly String m_message;
		readonly Control m_parent;
		readonly bool m_isCritical;
		/// <summary>
		/// Messages in the order they are met, with no duplicates and never the main message.
		/// </summary>
		readonly List<String> m_additionalMessages = new List<String>();
		readonly List<HelpTopic> m_helpTopics = new List<HelpTopic>();

		public ExceptionDialogHelper(Exception exception, Control parent, bool isCritical)
		{
			Constraints.CheckNotNull(exception, "exception");
			Constraints.CheckNotNull(parent, "parent");

			m_exception = exception;
			m_message = exception.Message;
			m_parent = parent;
			m_isCritical = isCritical;

			foreach (Exception ex in GetExceptionList(exception))
			{
				// If an outer and an inner exception both say "Disk full", only the main message
				// keeps it. A third, different message is added once.
				if (!m_additionalMessages.Contains(ex.Message) && m_message != ex.Message)
				{
					m_additionalMessages.Add(ex.Message);
				}

				// A topic is added for every help link, even when that exception's message was
				// skipped as a duplicate, so there can be more topics than messages.
				if (!String.IsNullOrEmpty(ex.HelpLink))
				{
					m_helpTopics.Add(new HelpTopic(ex.Message, ex.HelpLink, true));
				}
			}
		}

		/// <summary>
		/// Message-only form: m_isCritical keeps its default of false and m_exception is null,
		/// which turns off the details dialog and the exception copy.
		/// </summary>
		public ExceptionDialogHelper(String message, String additionalMessage, String helpTopic, Control parent)
		{
			Constraints.CheckNotNullOrEmpty(message, "message");
			Constraints.CheckNotNull(parent, "parent");

			m_exception = null;
			m_message = message;

			if (!String.IsNullOrEmpty(additionalMessage))
			{
				m_additionalMessages.Add(additionalMessage);
			}
			if (!String.IsNullOrEmpty(helpTopic))
			{
				m_helpTopics.Add(new HelpTopic(message, helpTopic, false));
			}

			m_parent = parent;
		}

		public Exception Exception
		{
			get
			{
				return m_exception;
			}
		}

		public String Message
		{
			get
			{
				return m_message;
			}
		}

		public String[] AdditionalMessages
		{
			get
			{
				return m_additionalMessages.ToArray();
			}
		}

		public Boolean IsHelpPresent
		{
			get
			{
				return m_helpTopics.Count > 0;
			}
		}

		public void ShowHelp(Control parent, ContextMenu menu, MenuItem defaultMenuItem, System.Drawing.Point menuPoint)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(menu, "menu");
			Constraints.CheckNotNull(defaultMenuItem, "defaultMenuItem");

			// A single topic opens at once, without the menu.
			if (m_helpTopics.Count == 1)
			{
				m_helpTopics[0].Show(m_parent);
			}
			else
			{
				// Clearing first drops items left by an earlier call on the same menu.
				menu.MenuItems.Clear();

				if (m_helpTopics.Count > 0)
				{
					foreach (HelpTopic helpTopic in m_helpTopics)
					{
						MenuItem item = new MenuItem(helpTopic.Message, OnHelpMenu) { Tag = helpTopic };
						menu.MenuItems.Add(item);
					}
				}
				else
				{
					// With no topics, the caller's default item is the only entry.
					menu.MenuItems.Add(defaultMenuItem);
				}

				menu.Show(parent, menuPoint);
			}
		}

		public void ShowExceptionDetailsDialog()
		{
			if (m_exception == null)
				return;

			using (ExceptionDetailsDialog dlg = new ExceptionDetailsDialog(m_exception, m_isCritical))
			{
				dlg.ShowDialog();
			}
		}

		static String GetMessage(Exception exception)
		{
			if (exception == null)
			{
				return String.Empty;
			}
			else if (exception is ArgumentException)
			{
				// The runtime appends a parameter-name line to ArgumentException messages. A
				// throwaway instance named "exception" yields that text, and cutting it at
				// "exception" leaves the prefix that comes before any parameter name.
				ArgumentException ex = new ArgumentException(String.Empty, "exception");
				String prefix = ex.Message;

				prefix = prefix.Remove(prefix.IndexOf("exception"));

				String exceptionMessage = exception.Message;
				int index = exceptionMessage.IndexOf(prefix);
				// The prefix is removed up to the next newline, or to the end if there is none, so
				// the copied message loses the parameter-name line.
				if (index != -1 && exceptionMessage.Length > index + 1)
				{
					int index2 = exceptionMessage.IndexOf(Environment.NewLine, index + 1);
					exceptionMessage = index2 != -1 ? exceptionMessage.Remove(index, index2 - index) : exceptionMessage.Remove(index);
					return exceptionMessage;
				}
			}

			return exception.Message;
		}

		public void CopyMessageToClipboard()
		{
			String messageToCopy = GetMessage(m_exception);
			// An empty result means there is no exception, so the stored message is used.
			if (messageToCopy.Length == 0)
				messageToCopy = m_message;

			StringBuilder builder = new StringBuilder(messageToCopy);
			builder.AppendLine();
			// The header is written only when extra messages follow it.
			if (m_additionalMessages.Count > 0)
			{
				builder.AppendLine();
				builder.AppendLine(Strings.AdditionalInfo);
				builder.AppendLine();
			}
			foreach (String additionalMessage in m_additionalMessages)
			{
				builder.AppendLine(additionalMessage);
				builder.AppendLine();
			}

			try
			{
				Clipboard.SetText(builder.ToString());
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex, m_parent);
			}
		}

		public void CopyExceptionToClipboard()
		{
			if (m_exception == null)
				return;

			try
			{
				Clipboard.SetText(m_exception.ToString());
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex, m_parent);
			}
		}

		public void SendInformationToSupport()
		{
			// An exception is sent whole, with its criticality; otherwise only the message texts
			// are sent.
			if (m_exception != null)
				TechnicalSupportUtilities.SendException(m_exception, m_isCritical);
			else
				TechnicalSupportUtilities.SendMessage(m_message, m_additionalMessages.ToArray());
		}

		void OnHelpMenu(Object sender, EventArgs e)
		{
			MenuItem item = sender as MenuItem;
			if (item != null)
			{
				((HelpTopic)item.Tag).Show(m_parent);
			}
		}

		static IEnumerable<Exception> GetExceptionList(Exception exception)
		{
			List<Exception> results = new List<Exception>(1);
			CollectInnerExceptions(exception, results);

			return results.ToArray();
		}

		static void CollectInnerExceptions(Exception exception, ICollection<Exception> exceptions)
		{
			// Each exception is added before its children, so the top exception comes first, then
			// its inner chain, then compound members, each in depth-first order.
			exceptions.Add(exception);
			if (exception.InnerException != null)
			{
				CollectInnerExceptions(exception.InnerException, exceptions);
			}

			CompoundException compoundException = exception as CompoundException;
			if (compoundException != null)
			{
				foreach (Exception innerException in compoundException.Exceptions)
				{
					CollectInnerExceptions(innerException, exceptions);
				}
			}
		}

		class HelpTopic
		{
			public readonly String Message;
			readonly String Topic;
			readonly Boolean IsUrl;

			public HelpTopic(String message, String topic, Boolean isUrl)
			{
				Constraints.CheckNotNullOrEmpty(message, "message");

				Message = message;

				// A 40-character message keeps its first 30 characters plus "...", 33 in total, to
				// fit a menu item.
				if (Message.Length > 30)
				{
					Message = Message.Remove(30);
					Message += "...";
				}

				Topic = topic;
				IsUrl = isUrl;
			}

			public void Show(Control control)
			{
				Constraints.CheckNotNull(control, "control");

				if (!IsUrl)
				{
					HelpUtilities.ShowTopic(control, Topic);
				}
				else
				{
					HelpUtilities.ShowTopicByUrl(control, Topic);
				}
			}
		}
	}
}
