/*
 * Describes four script columns for a grid: Name, FullName, IsLibrary and LibraryLink. The
 * constructor registers each key with a display caption. CreateColumn builds the column for a key,
 * and LoadPropertyValue fills a cell of that column from the view controller's script descriptor.
 * The same four keys are the property names that ScriptSortingAction and ScriptFilterAction give
 * their sub-actions.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Resources;
using System.Windows.Forms;
using Ralvatix.Tools.TypeConverters;
using System.Drawing;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public sealed class ScriptSortDescriptor : DescriptorType
    {
        public ScriptSortDescriptor()
        {
            InitializePrototype();
        }

        private void InitializePrototype()
        {
            m_props.Add("Name", "Имя");
            m_props.Add("FullName", "Полное имя");
            m_props.Add("IsLibrary", "Библиотечный");
            m_props.Add("LibraryLink", "Ссылка на библиотеку");
        }

        public override void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, ViewController viewController)
        {
            // A null model item is rejected by the constraint check. A model item of another type
            // leaves the cell unset.
            Constraints.CheckNotNull(viewController.ModelItem, "descriptor");
            ScriptDescriptor descriptor = viewController.ModelItem as ScriptDescriptor;
            if (descriptor == null)
            {
                return;
            }

            switch (columnName)
            {
                case ("Name"):
                    currentCell.Value = descriptor.Name;
                    break;
                case ("FullName"):
                    currentCell.Value = descriptor.FullName;
                    break;
                case ("IsLibrary"):
                    // The flag is shown as text through LBooleanConverter, not as a bool value.
                    currentCell.Value = LBooleanConverter.ToString(descriptor.IsLibrary);
                    break;
                case ("LibraryLink"):
                    // The link cell receives a text-image info object, to fit the link-style cell
                    // template that CreateColumn uses for this key.
                    currentCell.Value = GetLibraryLink(descriptor);
                    break;
                default:
                    ThrowNotSupportedProperty(columnName);
                    break;
            }
        }

        public override DataGridViewColumn CreateColumn(string nameProperty)
        {
            DataGridViewColumn column = new DataGridViewColumn();
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            // The underlined font is applied only to the LibraryLink column, which gives it a link
            // look, although the style is built on every call.
            style.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));

            switch (nameProperty)
            {
                case ("Name"):
                    column.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                case ("FullName"):
                    column.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                case ("IsLibrary"):
                    column.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                case ("LibraryLink"):
                    column.CellTemplate = new DataGridViewLikeLinkWithImageCell();
                    column.CellTemplate.Style = style;
                    break;
                default:
                    // An unknown key throws an ArgumentException directly here, whereas
                    // LoadPropertyValue calls ThrowNotSupportedProperty.
                    throw new ArgumentException("Такое имя свойства не поддерживается");
            }
            return column;
        }

        /// <summary>
        /// Определить содержимое ячейки "Ссылка на библиотеку"
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        private static object GetLibraryLink(ScriptDescriptor descriptor)
        {
            // With a locator, the cell shows the hint path the locator computes for this
            // descriptor; without one, it shows the no-binding text.
            string cellValue = string.Empty;

            if (descriptor.ScriptDescriptorTypeLocator != null)
            {
                cellValue = descriptor.ScriptDescriptorTypeLocator.GetHintPath(descriptor);
            }
            else
            {
                cellValue = Strings.NoBinding;
            }

            DataGridViewTextImageCellInfo info = new DataGridViewTextImageCellInfo();
            info.Text = cellValue;

            return info;
        }
    }
}
