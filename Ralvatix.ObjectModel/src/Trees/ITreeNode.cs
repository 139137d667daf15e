/*
 * Declares access to a node's stored tagged object, which is hidden from property browsing.
 */
using System.ComponentModel;

namespace Ralvatix.ObjectModel.Trees
{
	public interface ITreeNode
	{
		[Browsable(false)]
		ITaggedObject StoredObject { get; }
	}
}
