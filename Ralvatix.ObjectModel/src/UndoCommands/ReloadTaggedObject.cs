using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.UndoCommands
{
	/// <summary>
	/// Undo command for reloading a tagged object.
	/// </summary>
	public class ReloadTaggedObject: UndoCommand
	{
    /// <summary>
    /// The object to restore on undo; this command disposes it.
    /// </summary>
    private TaggedObject m_oldObject;
    private TaggedObject m_newObject;

    /// <summary>
		/// Initializes a new instance of <see cref="ReloadTaggedObject"/>
		/// </summary>
    /// <param name="name">Name of the command.</param>
    /// <param name="target">Target to perform.</param>
    /// <param name="oldObject">Old object.</param>
    /// <param name="newObject">New object.</param>
    protected ReloadTaggedObject(string name, object target, TaggedObject oldObject, TaggedObject newObject):
      base(name, target)
		{
      m_oldObject = oldObject;
      m_newObject = newObject;
		}

    /// <summary>
    /// Returns null when the policy is missing or cannot undo, so callers must handle null.
    /// </summary>
    public static Transaction CreateTransaction(UndoPolicy strategy, string name, object target, TaggedObject oldObject,
      TaggedObject newObject)
    {
      if (strategy != null && strategy.CanUndo())
        return new Transaction(strategy.BeginTransaction(new ReloadTaggedObject(name, target, oldObject, newObject)),
                               strategy);

      return null;
    }

    /// <summary>
    /// Undo implementation.
    /// </summary>
    protected override void DoUndo()
		{
      TaggedObjectHolderTreeNode node = (TaggedObjectHolderTreeNode)Target;
    	// Saves the current stored object before the old one is reloaded in its place.
    	node.SaveStoredObject(true);
      node.ReloadObject(m_oldObject);
		}

    protected override UndoCommand CreateReversed()
    {
      // The reverse command swaps the object now held by the node back for the old one.
      return new ReloadTaggedObject(Name, Target, (TaggedObject) ((TaggedObjectHolderTreeNode) Target).PeekObject(),
                                    m_oldObject);
    }

    public override void Dispose()
		{
			base.Dispose();
      // Only the old object is disposed; the new object is not.
      if(m_oldObject!=null)
        m_oldObject.Dispose();
			m_oldObject = null;
		}
  }
}
