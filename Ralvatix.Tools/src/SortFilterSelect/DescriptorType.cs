using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Describes the columns of a collection view for one kind of item: the property names with
    /// their captions, the column of each and the cell value of an item.
    /// </summary>
    [Serializable]
    public abstract class DescriptorType
    {
        /// <summary>
        /// Property names in column order, with their captions.
        /// </summary>
        protected readonly Dictionary<string, string> m_props = new Dictionary<string, string>();

        public virtual IEnumerable<string> GetPropertiesNames()
        {
            return m_props.Keys;
        }

        public virtual string GetLocalizedName(string propertyName)
        {
            string name;
            return m_props.TryGetValue(propertyName, out name) ? name : propertyName;
        }

        public virtual DataGridViewColumn CreateColumn(string nameProperty)
        {
            return new DataGridViewTextBoxColumn();
        }

        /// <summary>
        /// Puts the value of the column's property of the controller's item into the cell.
        /// </summary>
        public abstract void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, ViewController viewController);

        protected static void ThrowNotSupportedProperty(string propertyName)
        {
            throw new NotSupportedException(Strings.NotSupported + " " + propertyName);
        }
    }

    /// <summary>
    /// Columns of a view with no registered descriptor: the item's name only.
    /// </summary>
    [Serializable]
    public class DefaultDescriptorType : DescriptorType
    {
        public DefaultDescriptorType()
        {
            m_props.Add("Name", Strings.Name);
        }

        public override void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, ViewController viewController)
        {
            if (columnName != "Name")
                ThrowNotSupportedProperty(columnName);
            currentCell.Value = viewController == null ? null : viewController.Name;
        }
    }
}
