/*
 * Holds one named events filter: its ordered conditions, the security objects it applies to, and
 * the map from conditions to parameters. SetParameterValues uses that map to give each condition
 * its parameter and value before the filter is applied. Clone copies the conditions, the security
 * collection and the parameters, so the copy can be edited apart from the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// A named events filter of the alarm manager: its conditions, the roles it applies to and
    /// the parameters that feed its conditions.
    /// </summary>
    [Serializable]
    public class EventsProtocolFilterOptions : IEventsProtocolFilterOptions
    {
        public EventsProtocolFilterOptions()
        {
            Name = string.Empty;
            Description = string.Empty;
            // Each new filter gets a fresh Id. Clone keeps the Id, so a clone and its source share
            // it.
            Id = Guid.NewGuid();
            Conditions = new ReorderingCollection<IFilterCondition>(new List<IFilterCondition>());
            SecurityCollection = new SecurityObjectCollection();
            Parameters = new FilterParametersInfo { ConditionParameters = new List<ConditionParameter>() };
        }

        public string Name { get; set; }

        public Guid Id { get; set; }

        public string Description { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// A filter whose conditions ask the user for their values when it is applied.
        /// </summary>
        public bool Interactive
        {
            // Only the items of Conditions itself are asked here, while SetParameterValues walks
            // the list returned by FilterParametrizationHelper.GetAllFilterConditions.
            get { return Conditions.Any(condition => condition.IsInteractive()); }
        }

        public bool Unification { get; set; }

        public bool DesignMode { get; set; }

        public ReorderingCollection<IFilterCondition> Conditions { get; set; }

        public SecurityObjectCollection SecurityCollection { get; set; }

        public FilterParametersInfo Parameters { get; set; }

        /// <summary>
        /// Binds each condition named in Parameters to its parameter and gives it the value.
        /// </summary>
        public void SetParameterValues(ParameterValue[] parameterValues)
        {
            // A null Parameters is treated as an empty map, so no condition is rebound, but each
            // one still receives the values.
            List<ConditionParameter> conditionParameters = Parameters == null ? new List<ConditionParameter>() : Parameters.ConditionParameters;
            foreach (IFilterCondition condition in FilterParametrizationHelper.GetAllFilterConditions(Conditions))
            {
                // Find returns the first entry for the condition's Id, so any later entry for the
                // same condition is ignored.
                ConditionParameter parameter = conditionParameters.Find(item => item.СonditionId == condition.Id);
                if (parameter != null)
                    condition.ParameterIDs = new[] { parameter.ParаmeterId };
                // This is called for every condition, bound or not. A bound condition's
                // ParameterIDs has just been replaced by a single Id.
                condition.SetValueParameters(parameterValues);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public object Clone()
        {
            // MemberwiseClone copies Name, Id, Description and the flags. The three collections
            // are then replaced with copies, so the clone does not share them.
            var clone = (EventsProtocolFilterOptions)MemberwiseClone();
            clone.Conditions = new ReorderingCollection<IFilterCondition>(Conditions.Select(condition => (IFilterCondition)condition.Clone()).ToList());
            clone.SecurityCollection = (SecurityObjectCollection)SecurityCollection.Clone();
            clone.Parameters = Parameters == null ? null : (FilterParametersInfo)Parameters.Clone();
            return clone;
        }
    }
}
