using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Этот класс является редактором для привязки, которая осуществляется через аттрибуты объекта, например:
    /// LimitLo; LimitHi; LabelSgl; LabelFull; LimitHHi; LimitLLo; OffsetX; OffsetY; WidthX; WidthY; OffsetYSrc0; OffsetYSrc1; OffsetYSrc2; OffsetYSrc3;
    /// HiScale; LoScale; LimitValidateMode; LimitValidateTimeBand; LimitValidateStatusBand; LimitHiConst; LimitLoConst; LimitHHiConst; LimitLLoConst.
    /// </summary>
    public class BindToAttributeEditor : LimitBindUITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {

            Constraints.ParameterNotNull(context, "context");
            object correctContext = GetCorrectContext(context, provider, value);
            bool isReadOnly = IsReadOnly(context, provider, value);

            // A null value starts from a new empty attribute binding.
            ITrendSourceBinding map = (ITrendSourceBinding)value ??
                                      new BindingToAttribute();
            ITrendSourceBinding newMap = map;

            // вызывается МастерБинденга и возвращается новая привязка
            if (!isReadOnly && PenBindingWizardHelper.ChangeBinding(correctContext, correctContext, ref newMap))
            {
                // This cast throws if the wizard returns a binding that is not a
                // BindingToAttribute.
                value = (BindingToAttribute)((ICloneable)newMap).Clone();
                return value;
            }

            // Without a change, the original binding comes back, or the new empty one when the
            // value was null.
            return newMap;
        }
    }
}
