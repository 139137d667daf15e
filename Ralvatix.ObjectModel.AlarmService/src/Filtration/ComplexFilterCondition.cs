/*
 * Combines several filter conditions into one. Filter, the descriptions, the parameter IDs and the
 * parameter values are all gathered from, or passed on to, the inner conditions. They are joined
 * by OR when Unification is set and by AND otherwise. It has no editor control and no standard
 * parameter type of its own, and cloning copies the inner conditions too.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// The conditions of several filters as one: with unification an event passes when any inner
    /// condition keeps it, otherwise only when all do. Without inner conditions every event passes.
    /// </summary>
    [Serializable]
    public class ComplexFilterCondition : FilterCondition
    {
        /// <summary>
        /// Each instance, clones included, starts with a new Guid.
        /// </summary>
        private Guid m_id = Guid.NewGuid();

        public ComplexFilterCondition(IFilterCondition[] innerFilterConditions, bool unification)
        {
            // A null array becomes empty, so the members below can enumerate it without checks.
            InnerFilterConditions = innerFilterConditions ?? new IFilterCondition[0];
            Unification = unification;
        }

        public IFilterCondition[] InnerFilterConditions { get; private set; }

        public bool Unification { get; private set; }

        protected override ColumnType ColumnType
        {
            get { return ColumnType.Message; }
        }

        public override Guid Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public override string Description
        {
            // Joins the inner descriptions; for example, Severity = 5 and Message = *fail* give
            // Severity = 5 | Message = *fail* with unification.
            get { return string.Join(Unification ? " | " : " & ", InnerFilterConditions.Select(item => item.Description)); }
        }

        public override Guid[] ParameterIDs
        {
            // Built from the inner conditions on each read, skipping those with no IDs; the setter
            // keeps nothing.
            get { return InnerFilterConditions.SelectMany(item => item.ParameterIDs ?? new Guid[0]).ToArray(); }
            set { }
        }

        public override string GetDescription(IParameterDescriptor[] parameters)
        {
            return string.Join(Unification ? " | " : " & ", InnerFilterConditions.Select(item => item.GetDescription(parameters)));
        }

        public override Control GetFilterConditionControl(IAlarmManager manager, int controlWidth, IParameterDescriptor[] parameters)
        {
            return null;
        }

        public override void SetValueParameters(ParameterValue[] parameterValues)
        {
            foreach (IFilterCondition condition in InnerFilterConditions)
                condition.SetValueParameters(parameterValues);
        }

        public override Type GetStandardParameterValueType()
        {
            return null;
        }

        public override bool Filter(IEventNotification eventNotification)
        {
            if (InnerFilterConditions.Length == 0)
                return true;
            // Any and All stop at the first inner result that decides the answer, so later
            // conditions may not run.
            return Unification
                ? InnerFilterConditions.Any(item => item.Filter(eventNotification))
                : InnerFilterConditions.All(item => item.Filter(eventNotification));
        }

        public override object Clone()
        {
            return new ComplexFilterCondition(InnerFilterConditions.Select(item => (IFilterCondition)item.Clone()).ToArray(), Unification);
        }
    }
}
