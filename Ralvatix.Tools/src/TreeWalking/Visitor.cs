namespace Ralvatix.Tools.TreeWalking
{
	/// <summary>
	/// Pattern "Visitor": walks the objects that an <see cref="IVisitable"/> hands to <see cref="Visit"/>.
	/// </summary>
	public abstract class Visitor
	{
		private readonly VisitorWalkDirection m_walkDirection;
		private readonly int m_walkLevel;
		private int m_currentLevel;

		protected Visitor()
			: this(VisitorWalkDirection.ToChilds, -1)
		{
		}

		protected Visitor(VisitorWalkDirection walkDirection)
			: this(walkDirection, -1)
		{
		}

		/// <param name="walkLevel">Depth of the walk; -1 walks without limit.</param>
		protected Visitor(VisitorWalkDirection walkDirection, int walkLevel)
		{
			m_walkDirection = walkDirection;
			m_walkLevel = walkLevel;
		}

		/// <summary>
		/// Направление обхода.
		/// </summary>
		public VisitorWalkDirection WalkDirection
		{
			get { return m_walkDirection; }
		}

		/// <summary>
		/// True when the walk goes down to the children, false when it goes up to the parent.
		/// </summary>
		public bool IsGoChild()
		{
			return m_walkDirection == VisitorWalkDirection.ToChilds;
		}

		/// <summary>
		/// Visits <paramref name="visitObject"/> and walks on to <paramref name="objectsToVisit"/>.
		/// </summary>
		public virtual void Visit(object visitObject, object[] objectsToVisit)
		{
			if (objectsToVisit == null || (m_walkLevel >= 0 && m_currentLevel >= m_walkLevel))
			{
				return;
			}
			m_currentLevel++;
			try
			{
				foreach (object item in objectsToVisit)
				{
					IVisitable visitable = item as IVisitable;
					if (visitable != null)
					{
						visitable.AcceptVisitor(this);
					}
				}
			}
			finally
			{
				m_currentLevel--;
			}
		}
	}
}
