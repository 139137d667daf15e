using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Utilities
{
	/// <summary>
	/// <see cref="CommandHistory{T}"/> class.
	/// </summary>
	/// <typeparam name="T">Command type.</typeparam>
	public class CommandHistory<T> where T : class
	{
		/// <summary>
		/// Back history is kept in one stack and forward history in another; the current command is
		/// held apart from both.
		/// </summary>
		private readonly Stack<T> m_prevCommands = new Stack<T>();
		private readonly Stack<T> m_forwardCommands = new Stack<T>();
		private T m_lastCommand;

		//FXCOP: CommandHistory.LastCommand
		/// <summary>
		/// Gets the last queued command.
		/// </summary>
		/// <value>The last queued command.</value>
		public T LastCommand => m_lastCommand;

		//FXCOP: CommandHistory.IsCanBack
		/// <summary>
		/// Gets a value indicating whether this instance is can go to previous command.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is can go to previous command; otherwise, <c>false</c>.
		/// </value>
		public bool IsCanBack
		{
			get
			{
				return m_prevCommands.Count != 0;
			}
		}

		//FXCOP: CommandHistory.IsCanForward
		/// <summary>
		/// Gets a value indicating whether this instance is can go forward.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is can go forward; otherwise, <c>false</c>.
		/// </value>
		public bool IsCanForward
		{
			get
			{
				return m_forwardCommands.Count != 0;
			}
		}

		//FXCOP: CommandHistory.QueueCommand
		/// <summary>
		/// Queues the command.
		/// </summary>
		/// <param name="command">The command.</param>
		public void QueueCommand(T command)
		{
			// Queuing a new command drops all forward history, as a browser does after navigating
			// from a back position.
			if (command == null) { throw new ArgumentNullException("command"); }
			m_forwardCommands.Clear();

			// The first queued command only becomes current; it is pushed onto the back stack when
			// the next one arrives.
			if (m_lastCommand != null)
			{
				m_prevCommands.Push(m_lastCommand);
			}

			m_lastCommand = command;
		}

		//FXCOP: CommandHistory.GoBack
		/// <summary>
		/// Goes back.
		/// </summary>
		/// <returns>The previous command, or <c>null</c> if there is none.</returns>
		public T GoBack()
		{
			// Returns null and leaves the state unchanged when there is nothing to go back to.
			if (m_prevCommands.Count == 0)
			{
				return null;
			}

			if (m_lastCommand != null)
			{
				m_forwardCommands.Push(m_lastCommand);
			}

			m_lastCommand = m_prevCommands.Pop();
			return m_lastCommand;
		}

		//FXCOP: CommandHistory.GoForward
		/// <summary>
		/// Goes forward.
		/// </summary>
		/// <returns>The next command, or <c>null</c> if there is none.</returns>
		public T GoForward()
		{
			// Returns null and leaves the state unchanged when there is nothing to go forward to.
			if (m_forwardCommands.Count == 0)
			{
				return null;
			}

			if (m_lastCommand != null)
			{
				m_prevCommands.Push(m_lastCommand);
			}

			m_lastCommand = m_forwardCommands.Pop();
			return m_lastCommand;
		}
	}
}
