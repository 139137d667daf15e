using System;
using System.Windows.Forms;

using Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport.Design;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.ObjectModel.AlarmService.DataSources.EventsReport
{
    internal sealed class EventsReportDataSourceDescriptorSheet : DataSourceDescriptorSheet
    {
        /// <summary>
        /// Returns the help topic identifier.
        /// </summary>
        /// <value>
        /// The help topic identifier.
        /// </value>
        protected override string HelpTopicId
        {
            get { return "EventReportDataSource"; }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="message"> The message relative to the status of the validation.
        /// An empty string if the validation is successfully completed. </param>
        /// <returns> true if this instance is valid; otherwise, false. </returns>
        public override bool Validate(out string message)
        {
            // The base checks run first, and their message is passed on unchanged when they fail.
            if (!base.Validate(out message))
            {
                return false;
            }

            // Checks that at least one column is present
            if (((EventsReportDataSourceDescriptor)this.DataSourceDescriptor).NameOfColumns.Count < 1)
            {
                // The report needs at least one column, so an empty NameOfColumns list is rejected
                // even if the base checks pass.
                message = Strings.EventsReportColumnsNotSelected;
                return false;
            }

            // An empty message means the validation succeeded.
            message = String.Empty;
            return true;
        }


        /// <summary>
        /// This method is called whenever the read only state of this descriptor changes.
        /// Override it to perform the related actions.
        /// </summary>
        protected override void ReadOnlyStateChanged()
        {
            // The base runs first so that IsReadOnly already holds the new state when it is passed
            // on to the editor.
            base.ReadOnlyStateChanged();

            // Updates also the special editor if it is visible
            if (this.SpecialEditor != null)
            {
                ((EventsReportDataSourceEditor)this.SpecialEditor).UpdateReadOnlyState(this.IsReadOnly);
            }
        }

        /// <summary>
        /// ReadOnlyStateChanged casts SpecialEditor to EventsReportDataSourceEditor, so this must
        /// keep returning that type.
        /// </summary>
        protected override UserControl CreateSpecialEditor()
        {
            return new EventsReportDataSourceEditor(this);
        }
    }
}
