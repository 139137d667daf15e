/*
 * Lets the property grid open the sub-condition editor for an alarm condition type. When the value
 * is an AlarmSubConditionTypeCollection, its owner's open shell window is shown, or an
 * AlarmConditionTypeEditorView is constructed for it. That construction casts to
 * AttributeAlarmConditionType and throws for other owners. The base editor's result is then
 * returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
	sealed class AlarmSubConditionCollectionEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
            if (value is AlarmSubConditionTypeCollection)
            {
                AlarmConditionType conditionType = ((AlarmSubConditionTypeCollection)value).Owner;
                IWnd wnd = Shell.Instance.GetWnd(conditionType);
                if (wnd != null)
                {
                    wnd.Show();
                }
                else
                {
                    new AlarmConditionTypeEditorView((AttributeAlarmConditionType)conditionType);
                }
            }

            return base.EditValue(context, provider, value);
		}
	}
}
