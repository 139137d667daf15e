/*
 * Combines project binding, read-only state, visiting, security, tree-node and service-provider
 * contracts into one tagged object node. It adds data access and conditions access, both hidden
 * from property grids, and a PeekObject call.
 */
using System.ComponentModel;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.Trees
{
	public interface ITaggedObjectTreeNode : IProjectItemBoundObject, IReadOnlyState, IVisitable, ISecurityObject, ITreeNode, System.IServiceProvider
	{
		[Browsable(false)]
		ITaggedObjectDataAccess DataAccess { get; }

		[Browsable(false)]
		ITaggedObjectConditionsAccess ConditionsAccess { get; }

		ITaggedObject PeekObject();
	}
}
