/*
 * Base of the events filter conditions. A derived class names the event attribute it tests through
 * ColumnType and supplies the identity, descriptions, parameter handling, editor control, test and
 * clone.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// A condition of an events filter on one attribute of the event (its column type).
    /// </summary>
    [Serializable]
    public abstract class FilterCondition : IFilterCondition
    {
        protected abstract ColumnType ColumnType { get; }

        public string Attribute
        {
            // The attribute's display name, which ValueFilterCondition uses in its descriptions
            // and its editor label.
            get { return TypeUtilities.GetEnumValueDisplayName(ColumnType, typeof(ColumnType)); }
        }

        public abstract Guid Id { get; set; }

        public abstract string Description { get; }

        public abstract Guid[] ParameterIDs { get; set; }

        public bool IsParametrized
        {
            // True only for a non-null, non-empty list of parameter IDs; the property is read
            // twice, so a derived class that builds the array on each read builds it twice.
            get { return ParameterIDs != null && ParameterIDs.Length > 0; }
        }

        public ColumnType GetFilterConditionType()
        {
            return ColumnType;
        }

        public virtual bool IsInteractive()
        {
            return false;
        }

        public abstract string GetDescription(IParameterDescriptor[] parameters);

        public abstract Control GetFilterConditionControl(IAlarmManager manager, int controlWidth, IParameterDescriptor[] parameters);

        public abstract void SetValueParameters(ParameterValue[] parameterValues);

        public abstract Type GetStandardParameterValueType();

        public abstract bool Filter(IEventNotification eventNotification);

        public abstract object Clone();
    }
}
