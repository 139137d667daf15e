/*
 * Property grid editor for the history settings group name of a tabular trend pen column. It opens
 * a modal selection through PenBindingWizardHelper and writes the chosen name directly to the
 * column. The column comes from the property descriptor's owner, either directly or by unwrapping
 * the CustomTypeDescriptorWrapper used when several columns are edited at once. The change is
 * applied to the column itself, and EditValue returns the base editor's result for the incoming
 * value, not the new name.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend.Design
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;
    using Ralvatix.Tools.PropertyGridCustomize;
    
    internal class PenHistorySettingsGroupEditor : UITypeEditor
    {
        #region UITypeEditor

        /// <summary>
        /// Modal makes the property grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            //получаем имя группы настроек исторического сервера для пера табличного тренда,
            //запрашиваем пользователя, получаем новое значение и, при необходимости, сохраняем его

            PropertyDescriptorWrapper wrapper = context.PropertyDescriptor as PropertyDescriptorWrapper;
            if (wrapper != null)
            {
                PenColumn column = null;
                if (wrapper.Owner is PenColumn)
                {//если идет редактирование одиночного столбца
                    column = (PenColumn)wrapper.Owner;
                }
                else if (wrapper.Owner is CustomTypeDescriptorWrapper)
                {//если идет редактирование нескольких столбцов - то все они завернуты в V-Враппер
                    column = (PenColumn)(((CustomTypeDescriptorWrapper)wrapper.Owner).Unwrap);
                }

                string groupName = column.HistorySettingsGroupName;
                // groupName is passed by ref, starting as the current name; the column is updated
                // only when the helper returns true.
                bool newGroupNameSelected = PenBindingWizardHelper.SelectHistorySettingsGroup(column.Table, ((TabularTrend)column.Table).HistoricalManager, column.PenBinding.AttributeLocator, ref groupName);
                if (newGroupNameSelected)
                {
                    column.HistorySettingsGroupName = groupName;
                }
            }

            return base.EditValue(context, provider, value);
        }

        #endregion
    }
}
