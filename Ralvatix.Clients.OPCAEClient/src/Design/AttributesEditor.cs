/*
 * Fills a check-box tree from an OPCAEServer, one node per event category with a child node per
 * attribute, and converts between the check states and a map from category ID to chosen
 * attributes. m_isFilling is raised while code sets check states, so OnAfterCheck neither cascades
 * nor raises AttributesChanged for them. Call ShowAttributes before SetSelectedAttributes, since
 * the latter only marks nodes already in the tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.Clients.OPCAEClient.Design
{
	/// <summary>
	/// Tree of the server's event categories with their attributes; the checked attributes are
	/// the ones a subscription asks the server to return, per category.
	/// </summary>
	public class AttributesEditor : UserControl
	{
		private readonly TreeView m_attributesTree;
		private bool m_isFilling;

		public AttributesEditor()
		{
			m_attributesTree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
			m_attributesTree.AfterCheck += OnAfterCheck;
			Controls.Add(m_attributesTree);
		}

		public event EventHandler AttributesChanged;

		public void ShowAttributes(OPCAEServer server)
		{
			m_isFilling = true;
			try
			{
				m_attributesTree.Nodes.Clear();
				// A null server leaves an empty tree; the finally block still clears the flag.
				if (server == null)
					return;
				foreach (EventCategory category in server.QueryEventCategories(EventType.All))
				{
					TreeNode categoryNode = m_attributesTree.Nodes.Add(category.Name);
					categoryNode.Tag = category;
					foreach (EventAttribute attribute in server.QueryEventAttributes(category.ID))
						categoryNode.Nodes.Add(new TreeNode(attribute.Name) { Tag = attribute });
				}
			}
			finally
			{
				m_isFilling = false;
			}
		}

		public void SetSelectedAttributes(IDictionary<int, IList<EventAttribute>> attributes)
		{
			m_isFilling = true;
			try
			{
				foreach (TreeNode categoryNode in m_attributesTree.Nodes)
				{
					IList<EventAttribute> selected = null;
					if (attributes != null)
						attributes.TryGetValue(((EventCategory)categoryNode.Tag).ID, out selected);
					bool any = false;
					foreach (TreeNode attributeNode in categoryNode.Nodes)
					{
						int id = ((EventAttribute)attributeNode.Tag).ID;
						// Attributes are matched by ID rather than by object, so instances from
						// another query still match; a saved list holding ID 3 checks the node
						// whose attribute has ID 3.
						attributeNode.Checked = selected != null && new List<EventAttribute>(selected).Exists(a => a.ID == id);
						any |= attributeNode.Checked;
					}
					// A category is checked when any of its attributes is; setting it does not
					// cascade to the children, because m_isFilling is set.
					categoryNode.Checked = any;
				}
			}
			finally
			{
				m_isFilling = false;
			}
		}

		public IDictionary<int, IList<EventAttribute>> GetSelectedAttributes()
		{
			var result = new Dictionary<int, IList<EventAttribute>>();
			foreach (TreeNode categoryNode in m_attributesTree.Nodes)
			{
				var attributes = new List<EventAttribute>();
				foreach (TreeNode attributeNode in categoryNode.Nodes)
				{
					if (attributeNode.Checked)
						attributes.Add((EventAttribute)attributeNode.Tag);
				}
				// Every category the server has gets its entry, empty when none is checked: the subscription
				// asks for each event's category.
				result[((EventCategory)categoryNode.Tag).ID] = attributes;
			}
			return result;
		}

		private void OnAfterCheck(object sender, TreeViewEventArgs e)
		{
			if (m_isFilling)
				return;
			// A category's check box checks or clears all of its attributes.
			if (e.Node.Tag is EventCategory)
			{
				// Raised so the child check changes below do not each re-enter this handler and
				// raise AttributesChanged.
				m_isFilling = true;
				foreach (TreeNode attributeNode in e.Node.Nodes)
					attributeNode.Checked = e.Node.Checked;
				m_isFilling = false;
			}
			// One event per user click, raised after any cascade.
			if (AttributesChanged != null)
				AttributesChanged(this, EventArgs.Empty);
		}
	}
}
