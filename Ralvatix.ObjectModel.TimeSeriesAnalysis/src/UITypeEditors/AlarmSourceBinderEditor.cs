/*
 * Edits an alarm source binding from a property grid through a modal binder dialog. EditValue
 * picks the binding context from the exact type of the property's owner and opens
 * ObjectBinderEditorForm limited to the attribute binder control. When the owner is a PenTrend and
 * the chosen locator points at a tag attribute, the binding is accepted only if that attribute's
 * type is numeric, using GetAttributeTypeCode and IsAttributeTypeNumeric. GetLocatorState
 * separately classifies a stored value as None, Ok or Failed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using AttributeValue = Ralvatix.Tools.AttributeValue;
using System.Linq;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Этот класс представляет собой редактор для свойств привязки объекта источника тревог.
    /// </summary>
    public sealed class AlarmSourceBinderEditor : LocatorEditor
    {
        #region methods
        
        /// <summary>
        /// Modal style makes the property grid offer a button that opens EditValue's dialog rather
        /// than a drop-down list.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Метод вызывается для отображения формы редактирования.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (ObjectBinderEditorForm editor = new ObjectBinderEditorForm())
            {
                // A value that is not an ObjectBinder, including null, reaches the dialog as null.
                var binder = value as ObjectBinder;
                var propertyOwner = TypeDescriptorContextHelpers.GetPropertyOwner(context);
                object bindOwner = null;
                // The type comparison is exact, so a subclass of PenAlarm or PenTrend matches
                // neither branch and bindOwner stays null. The owner is dereferenced here, so the
                // context must yield one.
                if (propertyOwner.GetType() == typeof(PenAlarm))
                {
                    // For a PenAlarm the context is two hops up (Owner.OwnerObject); for a
                    // PenTrend it is its direct Owner.
                    bindOwner = (propertyOwner as PenAlarm).Owner.OwnerObject;
                }
                else if (propertyOwner.GetType() == typeof(PenTrend))
                {
                    bindOwner = (propertyOwner as PenTrend).Owner;
                }
                // Only this one editor control is offered in the dialog.
                var bindEditors = new[] { typeof(AttributeBinderWithEmptyContextEditorControl) };
                var result = editor.ShowDialog(binder, bindOwner, false, bindEditors);
               
                // Any result other than OK skips the type check and falls through to the base
                // editor.
                if (result == DialogResult.OK)
                {
                    if (propertyOwner.GetType() == typeof(PenTrend))
                    {
                        // Kept so that a rejected binding leaves the property at its previous
                        // value.
                        object returnedValue = value; 
                        // Resolves the chosen locator against the pen trend to learn what it
                        // points at. The type check runs only when the result is a TagDescriptor
                        // reached through an AttributeDescriptorLocator.
                        object obj = editor.Binder.Locator.Find(propertyOwner);
                        
                        //формируем возвращаемое значение
                        if (obj is TagDescriptor && editor.Binder.Locator is AttributeDescriptorLocator)
                        {
                            AttributeValue.TypeCode typeCode = GetAttributeTypeCode(obj as TagDescriptor, (editor.Binder.Locator as AttributeDescriptorLocator).AttributeDescriptorName);

                            // если пытаются сделать привязку к атрибуту с плохим типом
                            if (IsAttributeTypeNumeric(typeCode) == false)
                            {
                                // For example, a String attribute gives a message naming String.
                                // The user sees it with the host name as caption, and it is also
                                // logged as a warning.
                                string mes = string.Format(Strings.UnableToAttributeBindingWithType, typeCode.ToString());
                                MessageBox.Show(mes, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                                Log.TraceWarning(Log.Warnings, new Exception(mes));
                                
                                return returnedValue;
                            }
                        }
                    }
                    // Reached for PenAlarm owners and for locators that are not tag attributes;
                    // these are accepted without a type check.
                    return editor.Binder;
                }
            }
            return base.EditValue(context, provider, value);
        }
        /// <summary>
        /// Метод возвращает тип атрибута <see cref="Ralvatix.Tools.AttributeValue.TypeCode"/>  <paramref name="attributeName"/> тэга <paramref name="tag"/>.
        /// </summary>
        /// <param name="tag">Тэг, у которого необходимо получить атрибут.</param>
        /// <param name="attributeName">Имя атрибута.</param>
        /// <returns>Тип атрибута.</returns>
        private AttributeValue.TypeCode GetAttributeTypeCode(TagDescriptor tag, string attributeName)
        {
            // Takes the value type of the first attribute descriptor whose name equals
            // attributeName exactly. First throws InvalidOperationException when no descriptor has
            // that name.
            return tag.AttributeDescriptors
                .Where(a => a.Name == attributeName)
                .Select(a => a.ValueType)
                .First();
        }
        /// <summary>
        /// Метод проверяет, что тип<paramref name="type"/> является числовым. 
        /// </summary>
        /// <param name="type">Проверяемый тип.</param>
        /// <returns>Логическое значение, показывающее, что тип <paramref name="type"/> является числовым.</returns>
        private bool IsAttributeTypeNumeric(AttributeValue.TypeCode type)
        {
            // Works by exclusion: Boolean, DateTime and String are rejected, and every other type
            // code counts as numeric.
            return (type != AttributeValue.TypeCode.Boolean && type != AttributeValue.TypeCode.DateTime &&
                    type != AttributeValue.TypeCode.String);
        }

        /// <summary>
        /// Returns None when there is nothing to check (a null value, a binder that is not an
        /// AttributeBinder, or no locator). Returns Ok when the locator passes CheckValid for the
        /// given context, and Failed otherwise.
        /// </summary>
        protected override LocatorState GetLocatorState(object value, object context)
        {
            if (value == null)
            {
                return LocatorState.None;
            }

            AttributeBinder binder = value as AttributeBinder;
            if (binder == null)
            {
                return LocatorState.None;
            }

            Locator locator = binder.Locator;
            if (locator == null)
            {
                return LocatorState.None;
            }

            if (locator.CheckValid(context))
            {
                return LocatorState.Ok;
            }

            return LocatorState.Failed;
        }

        #endregion
    }
}
