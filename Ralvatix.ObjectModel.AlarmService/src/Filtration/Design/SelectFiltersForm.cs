/*
 * Shows one checkbox per filter info in list order, plus a unification checkbox and an OK button.
 * On OK the checked states are written back into the same FilterInfo objects the caller passed,
 * and the caller reads Unification from the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.AlarmService.Filtration.Design
{
    /// <summary>
    /// Chooses which of the alarm manager's events filters an events view applies, and whether
    /// their conditions are joined (unification) or must all hold.
    /// </summary>
    internal class SelectFiltersForm : Form
    {
        private readonly IList<FilterInfo> m_filterInfos;
        private readonly CheckedListBox m_filters;
        private readonly CheckBox m_unification;

        public SelectFiltersForm(IAlarmManager manager, List<IEventsProtocolFilterOptions> filters, IList<FilterInfo> filterInfos,
            bool isReadOnly, bool runtime, IParameterDescriptorsCollection parameters)
        {
            m_filterInfos = filterInfos;
            Text = Strings.FilterSettings;
            StartPosition = FormStartPosition.CenterParent;
            // With isReadOnly the list and the checkbox are disabled, but OK still writes the
            // unchanged states back.
            m_filters = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Enabled = !isReadOnly };
            // Items are added in the order of filterInfos, so item index i matches
            // m_filterInfos[i] when the states are copied back.
            foreach (FilterInfo info in filterInfos)
                m_filters.Items.Add(info.Name, info.Enabled);
            m_unification = new CheckBox { Dock = DockStyle.Bottom, Text = Strings.EventsDataSourceUnification, Enabled = !isReadOnly };
            var ok = new Button { Text = Strings.OK, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            ok.Click += OnOkClick;
            Controls.Add(m_filters);
            Controls.Add(m_unification);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public bool Unification
        {
            get { return m_unification.Checked; }
            set { m_unification.Checked = value; }
        }

        /// <summary>
        /// Runs only for the OK button; closing the form another way leaves every Enabled flag as
        /// it was.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            for (int i = 0; i < m_filterInfos.Count; i++)
                m_filterInfos[i].Enabled = m_filters.GetItemChecked(i);
        }
    }
}
