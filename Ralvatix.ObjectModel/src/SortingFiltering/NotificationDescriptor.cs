/*
 * Describes the Notification type to the sort/filter grid. It registers three property keys with
 * captions, builds a text column for each and fills cells from the Notification behind a view
 * controller. The keys Name, FullName and IsLibrary must be spelled the same in
 * InitializePrototype, CreateColumn and LoadPropertyValue; a key missing from either switch makes
 * that method throw.
 */
using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Класс-описатель типа Notification
    /// </summary>
    [Serializable]
    public class NotificationDescriptor : Ralvatix.Tools.SortFilterSelect.DescriptorType
    {
        public NotificationDescriptor()
            : base()
        {
            // The constructor fills m_props, so each instance starts with the three keys.
            InitializePrototype();
        }

        #region Implementation

        private void InitializePrototype()
        {
            // Each entry pairs the property key used by the column and cell switches with its
            // display caption.
            m_props.Add("Name", "Имя");
            m_props.Add("FullName", "Полное имя");
            m_props.Add("IsLibrary", "Библиотечный");
        }

        #endregion

        #region DescriptorType implement

        // Генерить списки колонок
        public override DataGridViewColumn CreateColumn(string nameProperty)
        {
            DataGridViewColumn dgvcCol = new DataGridViewColumn();

            // All three columns use a plain text box cell; IsLibrary can be shown as text because
            // LoadPropertyValue converts the flag to a string.
            switch (nameProperty)
            {
                case "Name":
                    dgvcCol.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                case "FullName":
                    dgvcCol.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                case "IsLibrary":
                    dgvcCol.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                default:
                    // Unknown keys throw ArgumentException instead of returning a column without a
                    // cell template.
                    throw new System.ArgumentException("Такое имя свойства не поддерживается");
            }

            return dgvcCol;
        }

        /// <summary>
        /// Метод, который полает концкретному столбцу, заполняемую ячейку и название заполняемого столбца
        /// </summary>
        public override void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, Tools.ViewControllers.ViewController viewController)
        {
            // The controller and its model item must both be non-null; a model item of another
            // type is not an error and leaves the cell value unchanged.
            Tools.Utilities.Constraints.ParameterNotNull(viewController, "viewController");
            Tools.Utilities.Constraints.ParameterNotNull(viewController.ModelItem, "viewController.ModelItem");

            Notification notification = viewController.ModelItem as Notification;

            if (notification == null)
            {
                return;
            }
            switch (columnName)
            {
                case "Name":
                    {
                        currentCell.Value = notification.Name;
                        return;
                    }
                case "FullName":
                    {
                        currentCell.Value = notification.FullName;
                        return;
                    }
                case "IsLibrary":
                    {
                        // The flag is converted to its text form by LBooleanConverter before it is
                        // placed in the cell.
                        currentCell.Value = LBooleanConverter.ToString(notification.IsLibrary);
                        return;
                    }
                default:
                    {
                        // Unlisted columns are reported through the base class's
                        // ThrowNotSupportedProperty.
                        ThrowNotSupportedProperty(columnName);
                        return;
                    }
            }
        }

        #endregion DescriptorType implement
    }
}
