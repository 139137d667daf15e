/*
 * Undoes a single move of an item, one position up or down in an IReorderingCollection, by moving
 * it one step the opposite way.
 */
using Ralvatix.Tools.Collections;

namespace Ralvatix.Tools.UndoServices
{
	public class ReorderingCollectionCommand : UndoCommand
	{

        private readonly int m_index;
		private readonly bool m_isUp;

        private ReorderingCollectionCommand(string name, IReorderingCollection target, int index, bool isUp)
			: base(name, target)
		{
            m_index = index;
			m_isUp = isUp;
		}

		public static Transaction CreateTransaction(UndoPolicy strategy,string name, IReorderingCollection target, int index, bool isUp)
		{
			if (strategy.CanUndo())
			{
				return new Transaction(strategy.BeginTransaction(new ReorderingCollectionCommand(name, target, index, isUp)), strategy);
			}
			return null;
		}

		protected internal override void DoUndo()
		{
			// An up move is undone by MoveDown at the stored index, and a down move by MoveUp.
			if (m_isUp)
			{
                ((IReorderingCollection)Target).MoveDown(m_index);
			}
			else
			{
                ((IReorderingCollection)Target).MoveUp(m_index);
			}
		}

		protected internal override UndoCommand CreateReversed()
		{
			int itemIndex;
			// Example: an up move at index 3 is undone by MoveDown(3); its reverse has index 4 and
			// direction down, so that reverse's undo calls MoveUp(4).
			if (!m_isUp)
			{
                itemIndex = m_index - 1;
			}
			else
			{
                itemIndex = m_index + 1;
			}
			return new ReorderingCollectionCommand(Name, (IReorderingCollection)Target, itemIndex, !m_isUp);
		}
	}
}
