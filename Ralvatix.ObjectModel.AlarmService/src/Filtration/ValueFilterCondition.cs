/*
 * Tests one event attribute, given by the derived class's ColumnType, against a wildcard mask held
 * in Mask. The mask is set directly, through the text box of the editor control, or from the
 * parameter value keyed by the first parameter ID. Filter then reads the attribute as text and
 * matches it without regard to case. Descriptions show either the mask or the bound parameter's
 * name.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// A condition that keeps the events whose attribute, as text, matches a mask ('*' and '?'
    /// wildcards). The mask may come from a filter parameter (the first of ParameterIDs).
    /// </summary>
    [Serializable]
    public abstract class ValueFilterCondition : FilterCondition
    {
        private Guid m_id = Guid.NewGuid();
        /// <summary>
        /// Starts empty and never becomes null, since the setter replaces null with an empty array.
        /// </summary>
        private Guid[] m_parameterIDs = new Guid[0];

        public string Mask { get; set; }

        public override Guid Id
        {
            get { return m_id; }
            set
            {
                Constraints.CheckNotNullOrEmptyGuid(value, "Id");
                m_id = value;
            }
        }

        public override Guid[] ParameterIDs
        {
            get { return m_parameterIDs; }
            set { m_parameterIDs = value ?? new Guid[0]; }
        }

        public override string Description
        {
            // An empty mask shows the resource text; otherwise the result looks like Severity =
            // 5*.
            get { return string.IsNullOrEmpty(Mask) ? Strings.FilterConditionEmpty : Attribute + " = " + Mask; }
        }

        public override string GetDescription(IParameterDescriptor[] parameters)
        {
            if (IsParametrized && parameters != null)
            {
                // Only the first parameter ID is used; with a parameter named Level the result is
                // Severity = [Level], and an unmatched ID falls back to Description.
                IParameterDescriptor parameter = parameters.FirstOrDefault(item => item.ParameterID == ParameterIDs[0]);
                if (parameter != null)
                    return Attribute + " = [" + parameter.Name + "]";
            }
            return Description;
        }

        public override Control GetFilterConditionControl(IAlarmManager manager, int controlWidth, IParameterDescriptor[] parameters)
        {
            // A 50-pixel-high control with the label at the top and the text box below it; with
            // controlWidth 200 the text box is 190 wide, leaving a 5-pixel margin on each side.
            var control = new UserControl { Size = new System.Drawing.Size(controlWidth, 50) };
            var textBox = new TextBox { Location = new System.Drawing.Point(5, 25), Width = controlWidth - 10, Text = Mask };
            // Edits change Mask at once, with no confirm step.
            textBox.TextChanged += (sender, e) => Mask = textBox.Text;
            control.Controls.Add(new Label { Location = new System.Drawing.Point(5, 5), AutoSize = true, Text = Attribute });
            control.Controls.Add(textBox);
            return control;
        }

        public override void SetValueParameters(ParameterValue[] parameterValues)
        {
            if (!IsParametrized || parameterValues == null)
                return;
            ParameterValue value = parameterValues.FirstOrDefault(item => item.Id == ParameterIDs[0]);
            // A missing or null value leaves the current mask in place.
            if (value != null && value.Value != null)
                Mask = Convert.ToString(value.Value);
        }

        public override Type GetStandardParameterValueType()
        {
            return typeof(string);
        }

        /// <summary>
        /// An empty mask keeps every event.
        /// </summary>
        public override bool Filter(IEventNotification eventNotification)
        {
            if (string.IsNullOrEmpty(Mask))
                return true;
            // The helper gets no type, severity or group dictionaries, so the text is read without
            // the manager's lookups; a null text is matched as empty.
            string value = EventColumnTypeHelper.GetStringValue(eventNotification, null, null, null, ColumnType) ?? string.Empty;
            return RegexUtilities.IsMatchWildCard(Mask, value, RegexOptions.IgnoreCase);
        }

        public override object Clone()
        {
            // MemberwiseClone shares the array, so it is copied to keep the clone's parameter IDs
            // separate; the clone also gets a new Id.
            var clone = (ValueFilterCondition)MemberwiseClone();
            clone.m_parameterIDs = (Guid[])m_parameterIDs.Clone();
            clone.m_id = Guid.NewGuid();
            return clone;
        }
    }
}
