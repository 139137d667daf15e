/*
 * Describes the grid columns for tree nodes that hold tagged objects. The constructor registers
 * three property keys with display captions, CreateColumn builds a column with a fitting cell
 * template for a key, and LoadPropertyValue fills one cell from the node behind the view
 * controller. The keys "Name", "FullName" and "LibraryLink" must be spelled the same in all three
 * members, because each member switches on the literal strings. The library link column uses a
 * link-with-image cell in an underlined font. Its value is a text/image info object that holds the
 * locator's hint path or a no-binding text.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ObjectDescriptor : DescriptorType
    {
        public ObjectDescriptor()
        {
            // The property list is filled during construction, so every instance offers the same
            // columns as soon as it exists.
            InitializePrototype();
        }

        #region Инициализация прототипа

        /// <summary>
        /// Создается перечень свойств для колонки
        /// </summary>
        private void InitializePrototype()
        {
            // m_props is inherited from DescriptorType, and each entry maps a key used by the
            // switches below to its caption. A key added here also needs a case in CreateColumn
            // and LoadPropertyValue, or those methods reach their default branches.
            m_props.Add("Name", "Имя");
            m_props.Add("FullName", "Полное имя");
            m_props.Add("LibraryLink", "Ссылка на библиотеку");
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
            // A null or empty name is rejected here, before the switch runs.
            Ralvatix.Tools.Utilities.Constraints.ParameterNotNullOrEmpty(nameProperty, "nameProperty");

            DataGridViewColumn column = new DataGridViewColumn();

            // The underlined style is built on every call, but only the LibraryLink case applies
            // it.
            DataGridViewCellStyle linkColumnStyle = new DataGridViewCellStyle();
            linkColumnStyle.Font = FontHelper.CreateFont("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));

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
                case "LibraryLink":
                    {
                        column.CellTemplate = new DataGridViewLikeLinkWithImageCell();
                        // The style is set on the cell template, so each cell the column creates
                        // gets the underlined font.
                        column.CellTemplate.Style = linkColumnStyle;
                    }
                    break;
                // The switch is case-sensitive, so "name" or any unknown key ends here with
                // ArgumentException.
                default: throw new ArgumentException("Такое имя свойства не поддерживается");
            }

            return column;
        }

        public override void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, ViewController viewController)
        {
            // The model item must be set. An item that is not a TaggedObjectHolderTreeNode leaves
            // the cell value untouched.
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(viewController.ModelItem, "descriptor");

            TaggedObjectHolderTreeNode descriptor = viewController.ModelItem as TaggedObjectHolderTreeNode;
            if (descriptor == null) return;

            switch (columnName)
            {
                case "Name":

                    currentCell.Value = descriptor.Name;
                    break;

                case "FullName":

                    currentCell.Value = descriptor.FullName;
                    break;

                case "LibraryLink":

                    // The cell receives an info object rather than a string, and the
                    // link-with-image cell renders it.
                    currentCell.Value = GetLibraryLink(descriptor);
                    break;

                default:

                    ThrowNotSupportedProperty(columnName);
                    break;
            }
        }

        /// <summary>
        /// формирует объект с информацией о ссылках на объект и их валидности.
        /// </summary>
        /// <param name="objectTreeNode"></param>
        /// <returns></returns>
        private static object GetLibraryLink(ITreeNode objectTreeNode)
        {
            DataGridViewTextImageCellInfo imageCellInfo = new DataGridViewTextImageCellInfo(); 
            
            // The stored object must be a TaggedObject or null. If it is null, an info object with
            // no text is returned.
            TaggedObject taggedObject = (TaggedObject)objectTreeNode.StoredObject;
            if (taggedObject == null) return imageCellInfo;

            string bindValue = String.Empty;

            if (taggedObject.LibraryPartLocator != null)
            {
                // The displayed path is computed by the locator, which is given the object it
                // belongs to.
                bindValue = taggedObject.LibraryPartLocator.GetHintPath(taggedObject);
            }
            else
            {
                // Objects without a locator show the resource text for no binding instead of a
                // path.
                bindValue = Strings.NoBinding;
            }

            imageCellInfo.Text = bindValue;
            return imageCellInfo;
        }


        #endregion
    }
}
