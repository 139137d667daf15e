/*
 * Supplies the columns and cell values for a grid of tag descriptors, plus predicates that sorting
 * and filtering use on tags. The TagSortDescriptor constructor registers five column keys with
 * display names. CreateColumn builds a cell template for each key, and LoadPropertyValue fills a
 * cell from the view controller's TagDescriptor, so the key strings must match in all three
 * places. Binding cells get a text-and-image info object, and trend cells are built from a history
 * settings group map. TagSortFilterHelper queries the same historical service helper, and every
 * path returns false or an empty result when that helper is not registered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public sealed class TagSortDescriptor : DescriptorType
    {
        /// <summary>
        /// Status icons for the binding column, loaded once per instance and excluded from
        /// serialization.
        /// </summary>
        [NonSerialized]
        readonly Image _noneImage = LR.GetIcon(@"Paper.ico").ToBitmap();
        [NonSerialized]
        readonly Image _invalidImage = LR.GetIcon(@"exclamation_small.ico").ToBitmap();
        [NonSerialized]
        readonly Image _validImage = LR.GetIcon(@"Ok_small.ico").ToBitmap();

        #region Constructors

        public TagSortDescriptor()
        {
            InitializePrototype();
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// The keys added here are the column names that LoadPropertyValue and CreateColumn switch
        /// on; a key added here without a matching case there makes those methods reject the
        /// column.
        /// </summary>
        private void InitializePrototype()
        {
            m_props.Add("Name", "Имя");
            m_props.Add("FullName", "Полное имя");
            m_props.Add("TagBinder", "Привязка");
            m_props.Add("Trend", "Тренд");
            m_props.Add("IsLibrary", "Библиотечный");
        }

        /// <summary>
        /// Получает спсиок тегов по привязке
        /// </summary>
        private Dictionary<string, List<string>> GetGroupAttributesMap(TagDescriptor descriptor)
        {
            // An empty map is returned when no IHistoricalServiceHelperEx is registered or when
            // the descriptor has no owner or no grandparent owner; BuildTrendString then produces
            // an empty string.
            var result = new Dictionary<string, List<string>>();
            var historicalService = HistoricalServicesRegistrator.GetHistoricalServiceHelper(typeof(IHistoricalServiceHelperEx)) as IHistoricalServiceHelperEx;
            if (historicalService == null)
            {
                return result;
            }

            if (descriptor.Owner == null || descriptor.Owner.Owner == null)
            {
                return result;
            }

            // The grandparent owner is cast directly, so an owner that is not an ObjectTreeNode
            // throws InvalidCastException here.
            var node = (ObjectTreeNode) descriptor.Owner.Owner;
            // The absolute locator is built from the node to itself and is passed with the node so
            // the helper can resolve the descriptor's settings groups.
            var locator = ObjectTreeNodeLocator.Create(node, node, PathType.Absolute );
            result = historicalService.GetSettingsGroup(descriptor, locator, node);
            return result;
        }
        #endregion Private Methods

        #region Overrides

        public override void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, ViewController viewController)
        {
            // A null model item throws; a model item that is not a TagDescriptor leaves the cell
            // value unchanged.
            Constraints.CheckNotNull(viewController.ModelItem, "descriptor");
            var tagDescriptor = viewController.ModelItem as TagDescriptor;
            if( tagDescriptor == null )
                return;

            switch (columnName)
            {
                case "Name" :
                    currentCell.Value = tagDescriptor.Name;
                    break;
                case "FullName" :
                    currentCell.Value = tagDescriptor.FullName;
                    break;
                case "TagBinder":
                    currentCell.Value = GetBinderValue(tagDescriptor);
                    break;
                case "Trend":
                    currentCell.Value = BuildTrendString(tagDescriptor);
                    break;
                case "IsLibrary":
                    currentCell.Value = LBooleanConverter.ToString(tagDescriptor.IsLibrary);
                    break;
                default:
                    // Any column name outside the five registered keys goes to the base class's
                    // not-supported handler.
                    ThrowNotSupportedProperty(columnName);
                    break;
            }
        }

        /// <summary>
        /// Chooses the image and text separately: no binder or no locator gives no image and the
        /// NoBinding text; otherwise the locator's CheckValid picks the ok or exclamation icon, and
        /// its hint path becomes the text.
        /// </summary>
        private object GetBinderValue(TagDescriptor descriptor)
        {
            var dataGridViewTextImageCellInfo = new DataGridViewTextImageCellInfo();

            if (descriptor.TagBinder == null || descriptor.TagBinder.Locator == null)
            {
                dataGridViewTextImageCellInfo.Image = null;
            }
            else
            {
                if (descriptor.TagBinder.Locator.CheckValid(descriptor))
                {
                    dataGridViewTextImageCellInfo.Image = _validImage;
                }
                else
                {
                    dataGridViewTextImageCellInfo.Image = _invalidImage;
                }
            }

            // This repeats the null check above because the text is chosen independently of the
            // image.
            if (descriptor.TagBinder != null && descriptor.TagBinder.Locator != null)
            {
                dataGridViewTextImageCellInfo.Text = descriptor.TagBinder.Locator.GetHintPath(descriptor);
            }
            else
            {
                dataGridViewTextImageCellInfo.Text = Strings.NoBinding;
            }

            return dataGridViewTextImageCellInfo;
        }

        /// <summary>
        /// Each map entry becomes the bracketed group list followed by the key and a semicolon, so
        /// {"K": ["a","b"], "L": []} gives "&lt;a, b&gt;K;&lt;&gt;L;" in the map's enumeration
        /// order.
        /// </summary>
        private string BuildTrendString(TagDescriptor descriptor)
        {
            var map = GetGroupAttributesMap(descriptor);
            var result = new System.Text.StringBuilder();
            foreach (var bindingName in map)
            {
                var tagNames = BuildGroupString(bindingName.Value);
                result.Append(tagNames);
                result.Append(bindingName.Key);
                result.Append(";");
            }

            return result.ToString();
        }

        /// <summary>
        /// Создает строку из элементов списка
        /// </summary>
        private static string BuildGroupString(List<string> strings)
        {
            // Joins with ", " inside angle brackets: an empty list gives "<>", ["x"] gives "<x>",
            // and ["x","y"] gives "<x, y>". The first element is written before the loop so that
            // no leading separator appears.
            var result = new System.Text.StringBuilder();
            result.Append("<");
            if (strings.Count > 0)
            {
                result.Append(strings[0]);
            }

            for (int i = 1; i < strings.Count; i++)
            {
                result.Append(", ");
                result.Append(strings[i]);
            }

            result.Append(">");
            return result.ToString();
        }

        public override DataGridViewColumn CreateColumn(string nameProperty)
        {
            var result = new DataGridViewColumn();
            var style = new DataGridViewCellStyle();

            // Only the binding column gets an underlined font, making its cells read like links;
            // the style is attached to the template only in that case below.
            if (nameProperty == "TagBinder")
                style.Font = FontHelper.CreateFont(
                    "Microsoft Sans Serif",
                    8.25F,
                    System.Drawing.FontStyle.Underline,
                    System.Drawing.GraphicsUnit.Point,
                    ((byte) (204)));


            switch (nameProperty)
            {
                case "Name":
                    result.CellTemplate = new DataGridViewTextBoxCell(); 
                    break;
                case "FullName":
                    result.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                case "TagBinder":
                    result.CellTemplate = new DataGridViewLikeLinkWithImageCell();
                    result.CellTemplate.Style = style;
                    break;
                case "Trend":
                    result.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                case "IsLibrary":
                    result.CellTemplate = new DataGridViewTextBoxCell();
                    break;
                    default:
                    // Unlike LoadPropertyValue, an unknown name here throws ArgumentException
                    // directly.
                    throw new ArgumentException("Такое имя свойства не поддерживается");
            }

            return result;
        }

        #endregion Overrides

    }

    /// <summary>
    /// Функции для определения параметров тега, нужные для сортировки-фильтраци.
    /// </summary>
    public static class TagSortFilterHelper
    {
        /// <summary>
        /// Проверяет, является ли тег печатным, необходим для сортировки-фильтрации
        /// </summary>
        public static bool TagIsHasPen(TagDescriptor tagDescriptor)
        {
            Constraints.ParameterNotNull(tagDescriptor, "tagDescriptor");
            // No null check is made on the owner chain here, so a descriptor without an owner or
            // grandparent owner throws NullReferenceException rather than returning false.
            var node = (ObjectTreeNode)tagDescriptor.Owner.Owner;
            // Only primary tagged object nodes are checked for pens; any other node type returns
            // false.
            if( !(node is TaggedObjectPrimaryTreeNode))
            {
                return false;
            }

            // A node with no stored object is treated as having no pens, and the service is never
            // queried.
            var item = ((ITaggedObjectTreeNode) node).StoredObject;
            if (item == null)
            {
                return false;
            }

            var service = HistoricalServicesRegistrator.GetHistoricalServiceHelper(typeof(IHistoricalServiceHelperEx)) as IHistoricalServiceHelperEx;
            if (service == null)
            {
                return false;
            }

            var result = service.TagIsHasPens(tagDescriptor, node);
            return result;
        }

        /// <summary>
        /// Получает список групп в данном проекте
        /// </summary>
        /// <param name="serviceProvider">Сервис провайдер. Обычно в контексте всегда получать объект по
        /// запросу IServiceProvide.QueryService(typeof(IServiceProvider)).</param>
        /// <returns>Список имен групп конфигурации истории</returns>
        public static List<string> GetSettingsGroupNames(IServiceProvider serviceProvider)
        {
            Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
            var helper = HistoricalServicesRegistrator.GetHistoricalServiceHelper(typeof(IHistoricalServiceHelperEx)) as IHistoricalServiceHelperEx;
            if (helper == null)
            {
                return new List<string>();
            }
            else
            {
                // The helper's result is cast to List<string>, so any other collection type throws
                // InvalidCastException.
                return (List<string>)helper.GetSettingsGroupNames(serviceProvider);
            }
        }

        /// <summary>
        /// Функция проверяет есть ли для тега хотябы одна группа из списка names.
        /// </summary>
        /// <param name="serviceProvider">Сервис провайдер. Обычно в контексте всегда получать объект по
        /// запросу IServiceProvide.QueryService(typeof(IServiceProvider)).</param>
        public static bool ExistSettingsGroupForTag(TagDescriptor tagDescriptor,  IServiceProvider serviceProvider, List<string> names)
        {
            Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
            var helper = HistoricalServicesRegistrator.GetHistoricalServiceHelper(typeof(IHistoricalServiceHelperEx)) as IHistoricalServiceHelperEx;
            if (helper == null)
            {
                return false;
            }

            // As in TagIsHasPen, the owner chain is dereferenced without null checks, and only
            // primary tagged object nodes can match.
            var node = (ObjectTreeNode)tagDescriptor.Owner.Owner;
            if (!(node is TaggedObjectPrimaryTreeNode))
            {
                return false;
            }
            // Each group found for the tag is removed from the caller's names list, and true is
            // returned only when every name has been removed. For example, names ["A","B"] with
            // groups ["B","C","A"] ends empty and gives true. Names ["A","A"] with groups ["A"]
            // removes only one "A" and gives false. An empty names list gives true, and the
            // caller's list is modified in every case.
            var groups = helper.GetTagHistorySettingsGroup(tagDescriptor, node);
            foreach (var groupName in groups)
            {
                if (names.Contains(groupName))
                {
                    names.Remove(groupName);
                }
            }

            return names.Count == 0;
        }
    }
}
