/*
 * Manages the items of one ToolStrip given to the constructor. The Enabled, Visible, ShowToolTips
 * and CountItems properties read and write the strip's own state, and items are looked up by their
 * Name through the strip's Items collection. Each Add method builds and configures one item, then
 * hands it to Insert, which places it and only afterwards runs the optional initializer on it.
 * RemoveItem runs the finalizer, takes the item out and disposes it. Dispose clears the strip
 * reference, so no other member may be called after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIManager
{
    /// <summary>
    /// Adds, finds, enables and removes the named items of one tool strip.
    /// </summary>
    public class ToolStripUIManager : IToolStripUIManager, IDisposable
    {
        private ToolStrip m_toolStrip;

        public ToolStripUIManager(ToolStrip toolStrip)
        {
            if (toolStrip == null)
                throw new ArgumentNullException("toolStrip");
            m_toolStrip = toolStrip;
        }

        public bool Enabled
        {
            get { return m_toolStrip.Enabled; }
            set { m_toolStrip.Enabled = value; }
        }

        public bool Visible
        {
            get { return m_toolStrip.Visible; }
            set { m_toolStrip.Visible = value; }
        }

        public bool ShowToolTips
        {
            get { return m_toolStrip.ShowItemToolTips; }
            set { m_toolStrip.ShowItemToolTips = value; }
        }

        public int CountItems
        {
            get { return m_toolStrip.Items.Count; }
        }

        /// <summary>
        /// Returns null when no item has that name; if several share a name, the string indexer of
        /// Items returns the first one.
        /// </summary>
        public ToolStripItem GetToolStripItem(string name)
        {
            return m_toolStrip.Items[name];
        }

        public void ToolStripItemSetEnabled(IEnumerable<string> itemNames, bool[] isEnabled)
        {
            // i counts names, not found items, so the i-th flag stays paired with the i-th name
            // even when a name is missing; a flag is read only for a name that matches an item.
            int i = 0;
            foreach (string name in itemNames)
            {
                ToolStripItem item = GetToolStripItem(name);
                if (item != null)
                    item.Enabled = isEnabled[i];
                i++;
            }
        }

        public void ToolStripItemSetVisible(IEnumerable<string> itemNames, bool[] isVisible)
        {
            int i = 0;
            foreach (string name in itemNames)
            {
                ToolStripItem item = GetToolStripItem(name);
                if (item != null)
                    item.Visible = isVisible[i];
                i++;
            }
        }

        public ToolStripComboBox AddComboBox(int position, string boxName, ComboBoxStyle style, IEnumerable<string> boxItems, string tooltipText, ToolStripItemDelegate initializer)
        {
            var comboBox = new ToolStripComboBox(boxName) { ToolTipText = tooltipText };
            comboBox.DropDownStyle = style;
            if (boxItems != null)
            {
                foreach (string boxItem in boxItems)
                    comboBox.Items.Add(boxItem);
            }
            return Insert(position, comboBox, initializer);
        }

        public ToolStripButton AddButton(int position, string buttonName, string buttonText, Image buttonIcon, string tooltipText, bool isCheckOnClick, ToolStripItemDelegate initializer)
        {
            var button = new ToolStripButton(buttonText, buttonIcon)
            {
                Name = buttonName,
                ToolTipText = tooltipText,
                CheckOnClick = isCheckOnClick,
                DisplayStyle = buttonIcon != null && string.IsNullOrEmpty(buttonText) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText,
            };
            return Insert(position, button, initializer);
        }

        public ToolStripSplitButton AddSplitButton(int position, string buttonName, string buttonText, Image buttonIcon, string tooltipText, IEnumerable<string> buttonItems, ToolStripItemDelegate initializer)
        {
            var button = new ToolStripSplitButton(buttonText, buttonIcon)
            {
                Name = buttonName,
                ToolTipText = tooltipText,
                DisplayStyle = buttonIcon != null && string.IsNullOrEmpty(buttonText) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText,
            };
            if (buttonItems != null)
            {
                foreach (string buttonItem in buttonItems)
                    button.DropDownItems.Add(buttonItem);
            }
            return Insert(position, button, initializer);
        }

        public ToolStripSeparator AddSeparator(int position, string separatorName, ToolStripItemDelegate initializer = null)
        {
            return Insert(position, new ToolStripSeparator { Name = separatorName }, initializer);
        }

        /// <summary>
        /// Removes the named item after handing it to <paramref name="finalizer"/>; false when there
        /// is no such item.
        /// </summary>
        public bool RemoveItem(string itemName, ToolStripItemDelegate finalizer = null)
        {
            ToolStripItem item = GetToolStripItem(itemName);
            if (item == null)
                return false;
            if (finalizer != null)
                finalizer(item);
            // The finalizer runs first, so it still sees the item inside the strip. Removal then
            // comes before Dispose.
            m_toolStrip.Items.Remove(item);
            item.Dispose();
            return true;
        }

        /// <summary>
        /// Position -1 appends the item.
        /// </summary>
        private T Insert<T>(int position, T item, ToolStripItemDelegate initializer) where T : ToolStripItem
        {
            // With 3 items, position 3 inserts at the end through Insert and position 4 appends
            // through Add. A position of -1 also appends.
            if (position < 0 || position > m_toolStrip.Items.Count)
                m_toolStrip.Items.Add(item);
            else
                m_toolStrip.Items.Insert(position, item);
            // The initializer runs after placement, so the item already belongs to the strip when
            // it is called.
            if (initializer != null)
                initializer(item);
            return item;
        }

        public void Dispose()
        {
            // Only the reference is dropped; the strip itself is not disposed and stays with the
            // code that created the manager.
            m_toolStrip = null;
        }
    }
}
