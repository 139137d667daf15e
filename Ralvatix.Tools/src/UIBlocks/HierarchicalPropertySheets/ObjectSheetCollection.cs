using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
/// <summary>
    /// A collection of hierarchy properties.
    /// </summary>
    public class ObjectSheetCollection : OwnedCollection<ISheet, SingleThreadSynchronizer, ObjectSheetContainerControl>
    {
        /// <param name="owner">Parent object.</param>
        /// <param name="items">Initial sheet property collection.</param>
        internal ObjectSheetCollection(ObjectSheetContainerControl owner, IList<ISheet> items) : base(owner, items){}

        /// <summary>
        /// Appends a new <see cref="ISheet"/> object to the owner <see cref="ObjectSheetContainerControl"/> using a custom icon.
        /// </summary>
        /// <param name="propertySheet">A new property sheet</param>
        /// <param name="path">A path to add in a tree.</param>
        /// <param name="iconId">An icon identifier of description.</param>
        public void Add(ISheet propertySheet, string path, int iconId)
        {
            // Sheets are added through the owner control so that they also appear in its tree at
            // the given path.
            Owner.AddSheet(propertySheet, path, iconId);
        }

        /// <summary>
        /// Appends a new <see cref="ISheet"/> object to the owner <see cref="ObjectSheetContainerControl"/>.
        /// </summary>
        /// <param name="propertySheet">A new property sheet</param>
        /// <param name="path">A path to add in a tree.</param>
        /// <param name="icon">An icon of description.</param>
        public void Add(ISheet propertySheet, string path, Icon icon)
        {
            Owner.AddSheet(propertySheet, path, icon);
        }

        protected override void InsertItem(int index, ISheet item)
        {
            // Sheets can be added only through Add with a path, never by index.
            throw new InvalidOperationException(Strings.PropertySheetInsertItem);
        }

        protected override void SetItem(int index, ISheet item)
        {
            throw new InvalidOperationException(Strings.PropertySheetSetItem);
        }

        protected override void RemoveItem(int index)
        {
            // Removal goes through the owner control, so the control and the list stay in step.
            Owner.RemoveSheet(index);
        }

        /// <summary>
        /// A method to remove all property sheets from <see cref="ObjectSheetContainerControl"/> object.
        /// </summary>
        protected override void ClearItems()
        {
            // Layout is suspended so that removing many sheets lays out only once. The finally
            // block resumes it even if a removal throws.
            Owner.SuspendLayout();
            try
            {
                while (InnerList.Count > 0)
                {
                    // Sheets are removed from the end, so each index stays valid as the list
                    // shrinks.
                    Owner.RemoveSheet(InnerList.Count - 1);
                }
            }
            finally
            {
                Owner.ResumeLayout();
            }
        }
    }
}
