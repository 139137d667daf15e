/*
 * Runtime side of a connector. It is built for the primary tree node that stores the connector,
 * and it relays design mode changes to itself and then to each group runtime found below the
 * connector's owner node. Binding sets up default values, Starting starts and Stopping stops; any
 * other state only reaches the base class.
 */
namespace Ralvatix.ObjectModel.WebServiceConnector
{
	internal sealed class WebServiceConnectorRuntime : Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroupRuntime
	{
		public WebServiceConnectorRuntime(Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Ralvatix.Tools.Utilities.Constraints.ParameterNotNull(node, nameof(node));

			// A node whose stored object is not a connector fails here with WebServiceException,
			// so _connector is never null after construction.
			Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject connector = node.StoredObject as Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject;
			if (connector == null)
			{
				throw new Ralvatix.ObjectModel.WebServiceConnector.Exceptions.WebServiceException(Ralvatix.ObjectModel.WebServiceConnector.Resources.Strings.FailedToGetWebServiceConnector);
			}

			_connector = connector;

			this.SetupSystemTag();
		}

		private void SetupSystemTag()
		{
		}

		#region Protected Methods

		protected override void OnDesignModeChanging(Ralvatix.ObjectModel.ProjectManaging.ProjectItemState state)
		{
			base.OnDesignModeChanging(state);

			// In each case this runtime acts before its descendant group runtimes.
			switch (state)
			{
				case Ralvatix.ObjectModel.ProjectManaging.ProjectItemState.Binding:
					this.SetupDefaultValues();
					foreach (Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroupRuntime runtime in this.GetWebServiceRuntimeGroupsRecursive())
					{
						runtime.SetupDefaultValues();
					}
					break;
				case Ralvatix.ObjectModel.ProjectManaging.ProjectItemState.Starting:
					this.Start();
					foreach (Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroupRuntime runtime in this.GetWebServiceRuntimeGroupsRecursive())
					{
						runtime.Start();
					}
					break;
				case Ralvatix.ObjectModel.ProjectManaging.ProjectItemState.Stopping:
					this.Stop();
					foreach (Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroupRuntime runtime in this.GetWebServiceRuntimeGroupsRecursive())
					{
						runtime.Stop();
					}
					break;
				default:
					break;
			}
		}

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Depth-first walk with an explicit stack seeded with the children of the connector's
		/// owner, which is cast to ObjectTreeNode. Only folder nodes are opened, and a folder is
		/// itself yielded when its data access is a group runtime. The iterator is lazy, so the
		/// tree is read while the caller loops. With children A then B pushed, B is popped and
		/// visited first.
		/// </summary>
		private System.Collections.Generic.IEnumerable<Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroupRuntime> GetWebServiceRuntimeGroupsRecursive()
		{
			System.Collections.Generic.Stack<Ralvatix.ObjectModel.Trees.ObjectTreeNode> nodes = new System.Collections.Generic.Stack<Ralvatix.ObjectModel.Trees.ObjectTreeNode>(((Ralvatix.ObjectModel.Trees.ObjectTreeNode)this._connector.Owner).Nodes);

			while (nodes.Count > 0)
			{
				Ralvatix.ObjectModel.Trees.ObjectTreeNode item = nodes.Pop();

				if (item.IsFolder)
				{
					foreach (Ralvatix.ObjectModel.Trees.ObjectTreeNode step in item.Nodes)
					{
						nodes.Push(step);
					}
				}

				if (item is Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode taggedObject && taggedObject.DataAccess is Ralvatix.ObjectModel.WebServiceConnector.WebServiceGroupRuntime webServiceRuntimeGroup)
				{
					yield return webServiceRuntimeGroup;
				}
			}
		}

		#endregion Private Methods

		#region Private Fields

		private readonly Ralvatix.ObjectModel.WebServiceConnector.WebServiceConnectorObject _connector;

		#endregion Private Fields
	}
}
