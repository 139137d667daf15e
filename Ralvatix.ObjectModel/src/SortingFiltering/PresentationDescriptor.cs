/*
 * Describes the grid columns for Presentation rows. It registers three keys with captions, builds
 * a plain text column for each key, and fills each cell from the Presentation behind the view
 * controller. IsLibrary is turned into display text by LBooleanConverter. The key strings must
 * match in all three members and in the presentation sort and filter actions that use the same
 * keys.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.TypeConverters;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Построитель колонки для шаблонов.
    /// </summary>
    [Serializable]
    public class PresentationDescriptor : DescriptorType
    {
        public PresentationDescriptor()
        {
            // The property list is filled during construction, so every instance offers the same
            // three columns.
            InitializePrototype();
        }

        #region Инициализация прототипа

        /// <summary>
        /// Создается перечень свойств для колонки
        /// </summary>
        private void InitializePrototype()
        {
            // These keys must match the PropertyName values set in PresentationSortingAction and
            // PresentationFilterAction.
            m_props.Add("Name", "Имя");
            m_props.Add("FullName", "Полное имя");
            m_props.Add("IsLibrary", "Библиотечный");
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Создает колонку для объекта по заданному имени свойства
        /// </summary>
        /// <param name="nameProperty"></param>
        /// <returns></returns>
        public override DataGridViewColumn CreateColumn(string nameProperty)
        {
            DataGridViewColumn column = new DataGridViewColumn();

            DataGridViewCellStyle linkColumnStyle = new DataGridViewCellStyle();
            linkColumnStyle.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));

            // A null name takes the default branch of the switch and throws ArgumentException.
            switch (nameProperty)
            {
                case "Name":
                    {
                        column.CellTemplate = new DataGridViewTextBoxCell();
                    }
                    break;
                case "FullName":
                    {
                        column.CellTemplate = new DataGridViewTextBoxCell();
                    }
                    break;
                case "IsLibrary":
                    {
                        // A text box cell is used because the value loaded for this column is a
                        // converted string.
                        column.CellTemplate = new DataGridViewTextBoxCell();
                    }
                    break;
                default: throw new ArgumentException("Такое имя свойства не поддерживается");
            }

            return column;
        }

        public override void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, ViewController viewController)
        {
            // The model item must be set. An item that is not a Presentation leaves the cell value
            // untouched.
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(viewController.ModelItem, "descriptor");

            Presentation presentation = viewController.ModelItem as Presentation;
            if (presentation == null) return;

            switch (columnName)
            {
                case "Name":

                    currentCell.Value = presentation.Name;
                    break;

                case "FullName":

                    currentCell.Value = presentation.FullName;
                    break;

                case "IsLibrary":

                    // The boolean is shown as the text LBooleanConverter produces, not as a check
                    // box.
                    currentCell.Value =  LBooleanConverter.ToString(presentation.IsLibrary);
                    break;


                default:

                    ThrowNotSupportedProperty(columnName);
                    break;
            }
        }

        #endregion
    }
}
