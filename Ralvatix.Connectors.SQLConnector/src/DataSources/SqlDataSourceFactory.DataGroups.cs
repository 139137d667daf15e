using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.Connectors.SQLConnector.DataSources
{
	internal partial class SqlDataSourceFactory
	{
		/// <summary>
		/// Returns the data group nodes that the dropped objects hold: a data group node itself, and every data group
		/// node under a connector node, each one that the context can locate.
		/// </summary>
		/// <returns>The data group nodes, or <see langword="null"/> when the target holds none.</returns>
		private static IList<ObjectTreeNode> GetDataGroups(object dataSourceTarget, object context)
		{
			IList droppedObjects = dataSourceTarget as ClipboardBoundObjectCollection;
			if (droppedObjects == null)
			{
				IDataObject data = dataSourceTarget as IDataObject;
				if (data != null)
				{
					droppedObjects = ClipboardBoundObjectFactory.Unpack(data);
				}
			}
			if (droppedObjects == null)
			{
				return null;
			}

			List<ObjectTreeNode> dataGroups = new List<ObjectTreeNode>();
			foreach (object droppedObject in droppedObjects)
			{
				ObjectTreeNode node = droppedObject as ObjectTreeNode;
				if (node == null)
				{
					continue;
				}
				if (((ITreeNode)node).StoredObject is SQLConnector)
				{
					foreach (ObjectTreeNode childNode in node.Nodes)
					{
						AddDataGroup(dataGroups, childNode, context);
					}
				}
				else
				{
					AddDataGroup(dataGroups, node, context);
				}
			}
			return dataGroups.Count > 0 ? dataGroups : null;
		}

		private static void AddDataGroup(List<ObjectTreeNode> dataGroups, ObjectTreeNode node, object context)
		{
			if (node is ITreeNode && ((ITreeNode)node).StoredObject is DataGroup
				&& ObjectTreeNodeLocator.IsPathTypeSupported(node, context, ObjectTreeNodeLocator.GetPreferredPathType(node, context)))
			{
				dataGroups.Add(node);
			}
		}
	}
}
