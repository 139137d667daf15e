using System;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Respresents base undo/redo command class.
	/// </summary>
	public abstract class UndoCommand : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UndoCommand"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="target">The target.</param>
		protected UndoCommand(string name, object target)
		{
			// The name is the text shown in undo and redo lists; a transaction may later replace
			// it through ChangeName.
			m_name = name;
			m_target = target;
		}

		/// <summary>
		/// Gets the target.
		/// </summary>
		/// <value>The target.</value>
		public object Target { get { return m_target; } }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get { return m_name; } }

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Changes the name.
		/// </summary>
		/// <param name="name">The name.</param>
		protected void ChangeName(string name)
		{
			m_name = name;
		}

		/// <summary>
		/// Called when [before undo].
		/// </summary>
		protected internal virtual void BeforeUndo()
		{
		}
		/// <summary>
		/// Called when [after undo].
		/// </summary>
		protected internal virtual void AfterUndo()
		{
		}

		/// <summary>
		/// Does the undo.
		/// </summary>
		protected internal abstract void DoUndo();
		/// <summary>
		/// Creates the reversed.
		/// </summary>
		/// <returns></returns>
		protected internal abstract UndoCommand CreateReversed();

		/// <summary>
		/// The target is set once and never changed after construction.
		/// </summary>
		private readonly object m_target;
		private string m_name;
	}
}
