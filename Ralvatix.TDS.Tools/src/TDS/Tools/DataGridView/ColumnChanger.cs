/*
 * Rebuilds DataGridView columns from attributes on a business object's public properties. For each
 * property with a ColumnTypeAttribute, ChangeCustomColumns replaces the grid column named after
 * that property. Only ComboBoxDropDownList on an enum property produces a replacement: a combo
 * column fed from EnumBinder items, with header text from DisplayNameAttribute and read-only state
 * from ReadOnlyAttribute. DeleteCustomColumns removes the columns of the same properties again,
 * and SetEnumValue maps a name back to an enum value through EnumBinder items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace Ralvatix.TDS.Tools.DataGridView
{
    /// <summary>
    /// Класс, для изменения внешнего отображения колонок в DataGridView
    /// </summary>
    public class ColumnChanger
    {
        /// <summary>
        /// Starts from the column's MinimumWidth, widens to the widest DisplayValue measured in the
        /// grid's font, then adds 10 pixels; e.g. MinimumWidth 5 and a longest text of 120 pixels
        /// gives 130. Without a List&lt;EnumBinder&gt; data source the result is MinimumWidth + 10.
        /// </summary>
        private static int GetMaxWidthOfComboboxColumn(DataGridViewComboBoxColumn column, System.Windows.Forms.DataGridView dataGridView)
        {
            int maxWidth = column.MinimumWidth;
            // The Graphics from CreateGraphics is disposed by the using block once every item is
            // measured.
            if (column.DataSource is List<EnumBinder>)
                using (System.Drawing.Graphics graphic = dataGridView.CreateGraphics())
                    foreach (EnumBinder item in column.DataSource as List<EnumBinder>)
                    {
                        System.Drawing.Size stringSize = graphic.MeasureString(item.DisplayValue, dataGridView.Font).ToSize();
                        if (stringSize.Width > maxWidth) maxWidth = stringSize.Width;
                    }
            return maxWidth + 10;
        }

        /// <summary>
        /// Получение ColumnType из атрибута, привязанного к Property
        /// </summary>
        /// <param name="property">Property бизнес-объекта</param>
        /// <returns>Тип колонки</returns>
        private static ColumnType GetColumnType(ICustomAttributeProvider property)
        {            
            // Only the first ColumnTypeAttribute declared on the member itself counts, inherited
            // ones are ignored; a null member or a missing attribute yields Unknown, which the
            // callers treat as leaving that column alone.
            if (property != null)
            {
                object[] attributesOfProperty = property.GetCustomAttributes(typeof(ColumnTypeAttribute), false);
                if (attributesOfProperty.Length > 0)
                {
                    ColumnTypeAttribute colTypeAttribute = attributesOfProperty[0] as ColumnTypeAttribute;
                    if (colTypeAttribute != null)
                        return colTypeAttribute.TypeOfColumn;
                }
            }
            return ColumnType.Unknown;
        }

        /// <summary>
        /// Получить текст заголовка column по локализованному атрибуту, привязанному к Property
        /// </summary>
        /// <param name="property">Property бизнес-объекта</param>
        /// <returns>Текст заголовка колонки</returns>
        private static string GetColumnHeaderText(ICustomAttributeProvider property, Type typeLocalization)
        {
            if (property != null)
            {
                object[] attributesOfProperty = property.GetCustomAttributes(typeLocalization, false);
                if (attributesOfProperty.Length > 0)
                {                    
                    object attrHeaderText = typeLocalization.InvokeMember("DisplayName", BindingFlags.GetProperty, null, attributesOfProperty[0], null);
                    if (attrHeaderText != null)
                        return attrHeaderText as string;
                }
            }
            return null;
        }

        /// <summary>
        /// Возвращает считывается ли колонка на редактирование по атрибуту, привязанному к Property
        /// </summary>
        /// <param name="property">Property бизнес-объекта</param>
        /// <returns>ReadOnly или нет</returns>
        private static bool GetColumnReadOnly(ICustomAttributeProvider property)
        {
            // Columns are editable unless a ReadOnlyAttribute on the property says otherwise.
            bool isReadOnly = false;
            if (property != null)
            {
                object[] attributesOfProperty = property.GetCustomAttributes(typeof(ReadOnlyAttribute), false);
                if (attributesOfProperty.Length > 0)
                {
                    ReadOnlyAttribute readOnlyAttribute = attributesOfProperty[0] as ReadOnlyAttribute;
                    if (readOnlyAttribute != null)
                        isReadOnly = readOnlyAttribute.IsReadOnly;
                }
            }
            return isReadOnly;
        }

        /// <summary>
        /// Returns the Value of the first EnumBinder whose ToString equals name; a null name, no
        /// match or a null Value returns parameter unchanged, so the result is either an enum value
        /// or the boxed parameter.
        /// </summary>
        public static object SetEnumValue<T>(string name, IEnumerable<EnumBinder> enumList, T parameter)
        {
            if (name == null) return parameter;
            System.Enum value = (from item in enumList where item.ToString() == name select item.Value).FirstOrDefault<System.Enum>();
            if(value == null) return parameter;
            return value;
        }

        /// <summary>
        /// Изменить представление колонок, во время загрузки формы
        /// </summary>
        /// <param name="businessObjectType">Тип бизнес-объекта</param>
        /// <param name="dataGridView">DataGridView, внешнее представление которого будем менять</param>
        public static void ChangeCustomColumns(Type businessObjectType, System.Windows.Forms.DataGridView dataGridView)
        {
            PropertyInfo[] propertiesInfo = businessObjectType.GetProperties();
            foreach (PropertyInfo property in propertiesInfo)
            {
                ColumnType typeOfColumn = GetColumnType(property);
                // Properties without a ColumnTypeAttribute, or without a grid column of the same
                // name, are skipped.
                if (typeOfColumn != ColumnType.Unknown)
                    //Проверка наличия column в DataGridView
                    if (dataGridView.Columns.Contains(property.Name))
                    {
                        DataGridViewColumn previousColumn = dataGridView.Columns[property.Name];
                        DataGridViewColumn newColumn = null;
                        string columnHeaderText = GetColumnHeaderText(property, typeof(DisplayNameAttribute));
                        // The header falls back to the property name when no DisplayNameAttribute
                        // supplies one.
                        if (columnHeaderText == null) columnHeaderText = property.Name;
                        switch (typeOfColumn)
                        {
                            case ColumnType.ComboBoxDropDownList:
                                //Создание выпадающей колонки
                                if (!property.PropertyType.IsEnum) continue;
                                DataGridViewComboBoxColumn cmbBoxColumn = (DataGridViewComboBoxColumn)Activator.CreateInstance(typeof(DataGridViewComboBoxColumn));
                                cmbBoxColumn.DataPropertyName = property.Name;
                                cmbBoxColumn.DisplayMember = "DisplayValue";
                                cmbBoxColumn.ValueMember = "Value";
                                // Items come from EnumBinder.GetCollection for the enum type; the
                                // combo shows DisplayValue and binds Value to the property, and
                                // the same list is measured below to size the drop-down.
                                List<EnumBinder> list =  EnumBinder.GetCollection(property.PropertyType).Cast<EnumBinder>().ToList();
                                cmbBoxColumn.DataSource = list;
                                // DisplayStyle Nothing draws the cells without a drop-down button.
                                cmbBoxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                                cmbBoxColumn.DropDownWidth = GetMaxWidthOfComboboxColumn(cmbBoxColumn, dataGridView);
                                newColumn = cmbBoxColumn;
                                break;
                        }
                        // Column types without a case leave newColumn null, so the existing column
                        // stays untouched.
                        if (newColumn != null)
                        {
                            newColumn.Name = property.Name;
                            newColumn.HeaderText = columnHeaderText;
                            newColumn.ReadOnly = GetColumnReadOnly(property);
                            // DisplayIndex is read while the old column is still in the grid,
                            // before Remove, so the new column carries the old column's place in
                            // the display order when it is added.
                            newColumn.DisplayIndex = previousColumn.DisplayIndex;
                            dataGridView.Columns.Remove(previousColumn);
                            dataGridView.Columns.Add(newColumn);                            
                        }
                    }
            }
        }

        /// <summary>
        /// Удаление дополнительных колонок из списка полей
        /// </summary>
        /// <param name="businessObjectType">Тип бизнес-объекта</param>
        /// <param name="dataGridView">DataGridView, колонки которой будем удалять</param>
        public static void DeleteCustomColumns(Type businessObjectType, System.Windows.Forms.DataGridView dataGridView)
        {
            PropertyInfo[] propertiesInfo = businessObjectType.GetProperties();
            foreach (PropertyInfo property in propertiesInfo)
            {
                ColumnType typeOfColumn = GetColumnType(property);
                if (typeOfColumn != ColumnType.Unknown)
                    switch (typeOfColumn)
                    {
                        // Removes, by property name, the columns of every ComboBoxDropDownList
                        // property, including replacements made by ChangeCustomColumns since those
                        // keep the property name; unlike that method it does not check whether the
                        // property is an enum.
                        case ColumnType.ComboBoxDropDownList:
                            if (dataGridView.Columns.Contains(property.Name))
                                dataGridView.Columns.Remove(property.Name);
                            break;
                    }
            }
        }

    }
}
