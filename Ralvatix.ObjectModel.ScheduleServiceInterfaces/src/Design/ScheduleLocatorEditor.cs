using Ralvatix.Tools;
namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces.Design
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
    using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Resources;
    using Ralvatix.Tools.Binding;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.ObjectModel.Trees.Design;

    /// <summary>
    /// Редактор для локатора, указывающего на узлы расписаний
    /// </summary>
    public class ScheduleLocatorEditor : LocatorEditor
    {
        #region Constants
        private const String HelpTopicId = "CreateSchedule";
        #endregion

        #region Methods
        /// <summary>
        /// Редактирование значения
        /// </summary>
        /// <param name="context">Контекст отображения и изменения значения</param>
        /// <param name="provider">Поставщик служб, функционирующий в данном контексте</param>
        /// <param name="value">Значение, отображаемое данным объектом типа UITypeEditor</param>
        /// <returns>Измененное значение</returns>
        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            ScheduleLocator locator = (ScheduleLocator)value;
            // The dialog lets the user pick exactly one schedule node or clear the current one.
            using (var peekForm = new PeekProjectElementForm())
            {
                peekForm.IsMultySelect = false;
                peekForm.Text = Strings.SelectSchedules;
                peekForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
                peekForm.IsUseDeleteButton = true;
                // Only nodes of ScheduleDescriptorBase can be picked, which is what the
                // ScheduleLocator constructor expects to receive.
                peekForm.TypeToSelect = typeof(ScheduleDescriptorBase);
                peekForm.SetHelpTopic(HelpTopicId);
                if (locator != null)
                {
                    // The current target is preselected; Find can return null when the schedule no
                    // longer exists.
                    peekForm.SelectedItem = locator.Find(null);
                }
                DialogResult dialogResult = peekForm.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    // OK builds a new locator from the chosen node; the cast fails if the selected
                    // item is not an ObjectTreeNode.
                    locator = new ScheduleLocator((ObjectTreeNode)peekForm.SelectedItem);
                }
                else if (dialogResult == DialogResult.No)
                {
                    // No is the result of the delete button and clears the binding. Any other
                    // result, such as Cancel, keeps the previous locator unchanged.
                    locator = null;
                }
                return locator;
            }
        }

        /// <summary>
        /// Получение стиля редактора свойства
        /// </summary>
        /// <param name="context">Контекст отображения и изменения текущего значения</param>
        /// <returns>Стиль редактора</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        #endregion
    }
}
