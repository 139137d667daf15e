/*
 * Filters the properties a PenAlarm shows in the property grid according to its current modes.
 * GetProperties walks the base descriptor's collection and keeps each constant or binder property
 * only when the matching mode selects it. As a result, a pen alarm shows either a constant field
 * or a binding field for load, visible name, unit and alarm source, and hides the name and unit
 * group when UseVisibleName is off. Every other property passes through unchanged, in its original
 * order. With no instance, the base collection is returned unfiltered.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
    /// <summary>
    /// Этот класс является переопределением <see cref="CustomTypeDescriptor"/> для отображения свойств Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenAlarm.
    /// </summary>
    public sealed class PenAlarmCustomTypeDescriptor : CustomTypeDescriptor
    {
        /// <summary>
        /// The alarm whose current mode values decide which properties are visible. It is read each
        /// time GetProperties runs, so a change of mode shows up on the next query.
        /// </summary>
        private readonly PenAlarm _instance;

        /// <summary>
        /// Конструктор класса <see cref="PenAlarmCustomTypeDescriptor"/>.
        /// </summary>
        /// <param name="penAlarm">Экземпляр <see cref="PenAlarm"/></param>
        /// <param name="typeDescriptor">Экземпляр <see cref="ICustomTypeDescriptor"/></param>
        public PenAlarmCustomTypeDescriptor(PenAlarm penAlarm, ICustomTypeDescriptor typeDescriptor)
            : base(typeDescriptor)
        {
            _instance = penAlarm;
        }

        /// <summary>
        /// Метод возвращает свойства.
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties()
        {
            // Starts from the wrapped descriptor's full set and drops entries from it.
            var propCollection = base.GetProperties();
            if (_instance == null)
            {
                return propCollection;
            }

            // Sized to the full count, which is the upper bound because entries are only removed.
            var list = new List<PropertyDescriptor>(propCollection.Count);
            foreach (PropertyDescriptor pd in propCollection)
            {
                // Matching is by exact property name; a name with no case here falls to default
                // and is always shown.
                switch (pd.Name)
                {
                    // Example: with PenLoadMode set to Constant, PenLoadConst is kept and
                    // PenLoadBinder is dropped; with Binding it is the reverse. A mode value that
                    // is neither hides both.
                    case "PenLoadConst":
                        {
                            if (_instance.PenLoadMode == PenLoadMode.Constant)
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    case "PenLoadBinder":
                        {
                            if (_instance.PenLoadMode == PenLoadMode.Binding)
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    // Visible name fields need UseVisibleName as well as the mode. With
                    // UseVisibleName false, both are hidden whatever VisibleNameMode holds.
                    case "VisibleNameConst":
                        {
                            if (_instance.UseVisibleName && (_instance.VisibleNameMode == ConstBindedValueMode.Constant))
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    case "VisibleNameBinder":
                        {
                            if (_instance.UseVisibleName && (_instance.VisibleNameMode == ConstBindedValueMode.Binding))
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    // The unit mode selector also depends on UseVisibleName, so turning the name
                    // off hides the whole unit group below.
                    case "UseUnitMode":
                        {
                            if (_instance.UseVisibleName)
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    // Example: with UseVisibleName true and UseUnitMode set to Binding, UnitBinder
                    // is kept and UnitConst is dropped.
                    case "UnitConst":
                        {
                            if (_instance.UseVisibleName && (_instance.UseUnitMode == ConstBindedValueMode.Constant))
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    case "UnitBinder":
                        {
                            if (_instance.UseVisibleName && (_instance.UseUnitMode == ConstBindedValueMode.Binding))
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    // The alarm source depends on AlarmSourceMode alone: Constant shows the
                    // binding string, and Binding shows PenBind.
                    case "PenBindingString":
                        {
                            if (_instance.AlarmSourceMode == ConstBindedValueMode.Constant)
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    case "PenBind":
                        {
                            if (_instance.AlarmSourceMode == ConstBindedValueMode.Binding)
                            {
                                list.Add(pd);
                            }

                            break;
                        }

                    // Properties without a rule are always kept.
                    default:
                        {
                            list.Add(pd);
                            break;
                        }
                }
            }

            // A new collection is built, so the base collection is left unaltered.
            return new PropertyDescriptorCollection(list.ToArray());
        }

        /// <summary>
        /// Метод возвращает свойства.
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            // When an instance is present, the attribute filter is not applied; the instance's
            // properties are fetched afresh through TypeDescriptor instead.
            return _instance == null ? base.GetProperties(attributes) : TypeDescriptor.GetProperties(_instance);
        }
    }
}
