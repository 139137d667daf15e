/*
 * Control collections for report tables. NotifyControlCollection raises ItemPositionChanged when a
 * child moves to another child index and the owner asks for model notification. Before removing a
 * report item it moves the primary selection away from that item. TableControlCollection turns an
 * add on a panel nested in a ReportTable into a replacement of that panel.
 */
using Ralvatix.Reporting.Core.DesignerModel;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using ReportStrings = Ralvatix.Reporting.Designer.Resources.Strings;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Reporting.Designer.Controls
{
    internal class NotifyControlCollection : Control.ControlCollection
    {
        /// <summary>
        /// Raised through OnItemPositionChanged, with the moved child as sender.
        /// </summary>
        public EventHandler<ControlPositionEventArgs> ItemPositionChanged;
        public NotifyControlCollection(Control owner) : base(owner) {}

        /// <summary>
        /// Throws ArgumentException when the item is not in this collection. If the item is the
        /// primary selection, the selection first moves to a neighbour: index 0 selects the item at
        /// 1, index 3 selects the one at 2, and a lone item selects the owner.
        /// </summary>
        public void RemoveReportItemView(ISelectionService selectionService, IReportItemView reportItemView)
        {
            Constraints.CheckNotNull(selectionService, "selectionService");
            Constraints.CheckNotNull(reportItemView, "reportItemView");

            int index;

            if ((index = IndexOf((Control) reportItemView)) == -1)
            {
                throw new ArgumentException(ReportStrings.ItemNotFoundInCollection);
            }

            if (selectionService.PrimarySelection == reportItemView)
            {
                if (Count > 1)
                {
                    selectionService.SetSelectedComponents(
                        new List<Control> {this[index == 0 ? 1 : index - 1]});
                }
                else
                {
                    selectionService.SetSelectedComponents(new List<Control> {Owner});
                }
            }

            Remove((Control) reportItemView);
        }
        public override void SetChildIndex(Control child, int newIndex)
        {
            // The old index is read before the base call changes it; a call that keeps the same
            // index raises nothing.
            bool isIndexDifferent = !(GetChildIndex(child) == newIndex);

            base.SetChildIndex(child, newIndex);
            if (!isIndexDifferent) return;

            // Any index other than 0 counts as Last; for example, moving a child to index 2 of 3
            // reports Last.
            ControlPosition position = newIndex == 0 ? ControlPosition.First : ControlPosition.Last;

            if (((IModelItemView)Owner).ModelNotificationNeeded)
            {
                OnItemPositionChanged(child, new ControlPositionEventArgs(position));
            }
        }

        private void OnItemPositionChanged(object sender, ControlPositionEventArgs args)
        {
            EventHandler<ControlPositionEventArgs> handler = ItemPositionChanged;
            if (handler != null) handler(sender, args);
        }
    }

    internal class ControlPositionEventArgs : EventArgs
    {
        public ControlPositionEventArgs(ControlPosition position)
        {
            Position = position;
        }

        public ControlPosition Position { get; private set; }
    }

    internal class TableControlCollection : TableLayoutControlCollection
    {
        public TableControlCollection(TableLayoutPanel container) : base(container) { }
        /// <summary>
        /// When the owning panel sits inside a ReportTable, the added control replaces the owner in
        /// that table instead of being nested in it.
        /// </summary>
        public override void Add(Control value)
        {
            ReportTable parentTable;

            if ((parentTable = Owner.Parent as ReportTable) != null)
            {
                parentTable.ReplaceControl(Owner, value);
            }
            else
            {
                base.Add(value);
            }
        }
    }
}
