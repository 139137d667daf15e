/*
 * Holds a container control's property sheets and sends every change to that container. Sheets are
 * added only through the Add overloads, which pass a path and an icon to the owner. Inserting or
 * replacing by index throws. Removing and clearing are done by the owner, by index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;


namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public class PropertySheetCollection : OwnedCollection<Control,
		SingleThreadSynchronizer, PropertySheetContainerControl>
	{
		#region Constructor

		/// <summary>
		/// Internal, so only code in this assembly can create the collection for its container.
		/// </summary>
		internal PropertySheetCollection(PropertySheetContainerControl owner, IList<Control> items)
			: base(owner, items)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Add propertySheet with path and icon
		/// </summary>
		public void Add(Control propertySheet, string path, int iconId)
		{
			// The sheet is passed to the owner rather than stored here.
			Owner.AddPropertySheet(propertySheet, path, iconId);
		}

		public void Add(Control propertySheet, string path, Icon icon)
		{
			Owner.AddPropertySheet(propertySheet, path, icon);
		}
		#endregion

		#region OwnedCollection Members

		/// <summary>
		/// <see cref="OwnedCollection{T, S, O}.InsertItem"/>
		/// </summary>
		protected override void InsertItem(int index, Control item)
		{
			// An insert carries no path or icon, so it is refused; callers must use an Add
			// overload.
			throw new InvalidOperationException(Strings.PropertySheetInsertItem);
		}

		/// <summary>
		/// <see cref="OwnedCollection{T, S, O}.SetItem"/>
		/// </summary>
		protected override void SetItem(int index, Control item)
		{
			throw new InvalidOperationException(Strings.PropertySheetSetItem);
		}

		/// <summary>
		/// <see cref="OwnedCollection{T, S, O}.RemoveItem"/>
		/// </summary>
		protected override void RemoveItem(int index)
		{
			Owner.RemovePropertySheet(index);
		}

		/// <summary>
		/// <see cref="OwnedCollection{T, S, O}.ClearItems"/>
		/// </summary>
		protected override void ClearItems()
		{
			// Layout is suspended so the sheets are not laid out again after each removal; finally
			// resumes it even if a removal throws.
			Owner.SuspendLayout();
			try
			{
				while (InnerList.Count > 0)
				{
					// Removes from the last index. The loop ends only because each owner call
					// shrinks InnerList.
					Owner.RemovePropertySheet(InnerList.Count - 1);
				}
			}
			finally
			{
				Owner.ResumeLayout();
			}
		}

		#endregion
	}
}
