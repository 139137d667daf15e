/*
 * Lists the attributes of a ProjectItemBoundObject in a ListView with name, user name and type
 * columns, and lets the user pick them in one of two modes. In multi-selection mode items are
 * chosen with checkboxes; in single-selection mode one row is selected.
 * SelectProjectItemBoundObject fills the list and marks preselected names. GetSelectedAttributes
 * reads back the Tag of the checked items, or of the selected row. Switching IsSingleSelection
 * carries the first checked or selected item over into the other mode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.Binding.Design
{
	public class AttributeSelectorControl : UserControl
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView m_attributesListView;
		private System.Windows.Forms.ColumnHeader m_nameColumn;
		private System.Windows.Forms.ColumnHeader m_shortNameColumn;
		private System.Windows.Forms.ColumnHeader m_typeColumn;

		/// <summary>
		/// Forwards to the ListView's SelectedIndexChanged, so handlers receive the ListView as
		/// sender and are not called when only a checkbox changes.
		/// </summary>
		public event EventHandler SelectedAttributesChanged
		{
			add
			{
				m_attributesListView.SelectedIndexChanged += value;
			}
			remove
			{
				m_attributesListView.SelectedIndexChanged -= value;
			}
		}

		public AttributeSelectorControl()
		{
			InitializeComponent();
		}

		#region Private member variables

		private ProjectItemBoundObject m_projectItemBoundObject;
		private bool m_isSingleSelection = false;

		#endregion

		#region Public propeties

		public ProjectItemBoundObject ProjectItemBoundObject
		{
			get
			{
				return m_projectItemBoundObject;
			}
		}

		/// <summary>
		/// Name is shown in the first column and also stored as the item's Tag, which
		/// GetSelectedAttributes returns.
		/// </summary>
		public class AttributeInfo
		{
			public AttributeInfo(string name, string userName, string type)
			{
				Name = name;
				UserName = userName;
				Type = type;
			}

			public string Name { get; set; }
			public string UserName { get; set; }
			public string Type { get; set; }
		}



        /// <summary>
        /// Returns the selected attributes. In case of singleselection 
        /// returns at most one string in the array.
        /// </summary>
		public string[] GetSelectedAttributes()
		{
            List<string> resultList = new List<string>();
			if(m_isSingleSelection)
			{
				// MultiSelect is false, so at most one row is selected and only that row is
				// returned.
				if(m_attributesListView.SelectedItems.Count > 0)
                    resultList.Add((string)m_attributesListView.SelectedItems[0].Tag);
			}
			else
			{
				// Walks Items in list order, so the result follows the list's order, not the order
				// in which the user checked the items.
				foreach(ListViewItem item in m_attributesListView.Items)
				{
					if(item.Checked)
                        resultList.Add((string)item.Tag);
				}
			}

		    return resultList.ToArray();
		}

		public ListView AttributeListView
		{
			get
			{
				return m_attributesListView;
			}
		}

		public bool IsSingleSelection
		{
			get
			{
				return m_isSingleSelection;
			}
			set
			{
				// Setting the current value does nothing, so check and selection states are left
				// untouched.
				if(value == m_isSingleSelection)
					return ;

				m_isSingleSelection = value;
				if(m_isSingleSelection)
				{
					foreach(ListViewItem item in m_attributesListView.Items)
					{
						if(item.Checked)
						{
							item.Selected = true;
							break;
						}
					}
					m_attributesListView.CheckBoxes = false;
				}
				else
				{
					// Checkboxes are shown first, then the first selected row becomes checked; for
					// example, with row B selected, B is the only item checked after the switch.
					m_attributesListView.CheckBoxes = true;
					foreach(ListViewItem item in m_attributesListView.Items)
					{
						if(item.Selected)
						{
							item.Checked = true;
							break;
						}
					}
				}
			}
		}

		#endregion

		#region Public methods

		public void SelectProjectItemBoundObject(ProjectItemBoundObject projectItemBoundObject, List<AttributeInfo> listAttributes)
		{
			SelectProjectItemBoundObject(projectItemBoundObject, listAttributes, (string[])null);
		}

        public void SelectProjectItemBoundObject(ProjectItemBoundObject projectItemBoundObject, List<AttributeInfo> listAttributes, params string[] selectedAttributes)
		{
			// Stored before the null check, so the property reflects even a null object.
			m_projectItemBoundObject = projectItemBoundObject;

			m_attributesListView.BeginUpdate();
			try
			{
				// The list is cleared before the early return, so null input leaves it empty; the
				// return inside try still reaches EndUpdate in finally.
				m_attributesListView.Items.Clear();

				if(m_projectItemBoundObject == null || listAttributes == null)
					return;

			    // Keeps single-selection mode to one selected row: with preselection {"A","B"} and
			    // rows A then B, A is selected and B is skipped.
			    bool sincefirst = false;
				foreach(AttributeInfo info in listAttributes)
				{
					ListViewItem item = m_attributesListView.Items.Add(info.Name);
					item.Tag = info.Name;
					item.SubItems.Add(info.UserName);
					item.SubItems.Add(info.Type);
				    if (selectedAttributes != null)
				    {
				        foreach (string selAttr in selectedAttributes)
				        {
				            if (info.Name.Equals(selAttr))
				            {
				                if (m_isSingleSelection)
				                {
				                    if (sincefirst) break;
				                    item.Selected = true;
				                    sincefirst = true;
				                }
				                else
				                {
				                    item.Checked = true;
				                }
				                break;
				            }
				        }
				    }
				}
			}
			finally
			{
				m_attributesListView.EndUpdate();
			}
		}

		public bool SelectAll(bool status)
		{
			// Select-all is refused in single-selection mode, but clearing (status false) is
			// allowed.
			if(IsSingleSelection && status)
				return false;

			foreach(ListViewItem item in m_attributesListView.Items)
			{
				// Sets both Checked and Selected so the call affects whichever mode is active.
				item.Checked = status;
				item.Selected = status;
			}
			return true;
		}

		public bool SelectByMask(bool status, string maskString)
		{
			if(IsSingleSelection && status)
				return false;

			// Checked only after the mode test, so single-selection mode with status true returns
			// false even for an empty mask.
			Ralvatix.Tools.Utilities.Constraints.CheckNotNullOrEmpty(maskString, "maskString");
			foreach(ListViewItem item in m_attributesListView.Items)
			{
				// Matches the wildcard mask against item.Text, the Name column; RegexOptions.None
				// keeps the match case-sensitive.
				if(RegexUtilities.IsMatchWildCard(maskString, item.Text, System.Text.RegularExpressions.RegexOptions.None))
				{
					item.Checked = status;
					item.Selected = status;
				}
			}
			return true;
		}
        /// <summary>
        /// Sets only Checked: every listed name is checked by exact, case-sensitive comparison with
        /// item.Text, and every other item is unchecked.
        /// </summary>
        public void SelectAttributes(string[] attributes)
        {
            foreach (ListViewItem item in m_attributesListView.Items)
            {
                bool found = false;
                foreach (string attr in attributes)
                {
                    if (item.Text.Equals(attr))
                    {
                        found = true;
                        break;
                    }
                }
                item.Checked = found;
            }
        }
	    #endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// CheckBoxes starts true, which matches the default multi-selection mode of
		/// m_isSingleSelection being false.
		/// </summary>
		private void InitializeComponent()
		{
            	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeSelectorControl));
            this.m_attributesListView = new System.Windows.Forms.ListView();
            this.m_shortNameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_nameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_typeColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // m_attributesListView
            // 
            this.m_attributesListView.CheckBoxes = true;
            this.m_attributesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_shortNameColumn,
            this.m_nameColumn,
            this.m_typeColumn});
            resources.ApplyResources(this.m_attributesListView, "m_attributesListView");
            this.m_attributesListView.FullRowSelect = true;
            this.m_attributesListView.GridLines = true;
            this.m_attributesListView.HideSelection = false;
            this.m_attributesListView.MultiSelect = false;
            this.m_attributesListView.Name = "m_attributesListView";
            this.m_attributesListView.UseCompatibleStateImageBehavior = false;
            this.m_attributesListView.View = System.Windows.Forms.View.Details;
            // 
            // m_shortNameColumn
            // 
            resources.ApplyResources(this.m_shortNameColumn, "m_shortNameColumn");
            // 
            // m_nameColumn
            // 
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            // 
            // m_typeColumn
            // 
            resources.ApplyResources(this.m_typeColumn, "m_typeColumn");
            // 
            // AttributeSelectorControl
            // 
            this.Controls.Add(this.m_attributesListView);
            this.Name = "AttributeSelectorControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
    }
}
