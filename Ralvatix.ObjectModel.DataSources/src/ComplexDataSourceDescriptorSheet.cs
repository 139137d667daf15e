/*
 * Property sheet for editing a ComplexDataSource2Descriptor: it supplies a
 * ComplexDataSourceControl2 as the special editor, keeps that editor's read-only state in step
 * with the sheet, and rejects a descriptor that has no columns.
 */
using System;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;
using System.Windows.Forms;
using Ralvatix.ObjectModel.DataSources.Design;
using Ralvatix.ObjectModel.DataSources.Resources;

namespace Ralvatix.ObjectModel.DataSources
{
    // final
    internal sealed class ComplexDataSourceDescriptorSheet : DataSourceDescriptorSheet
    {
        #region DataSourceDescriptorSheet Members

        protected override string HelpTopicId
        {
            get { return "ReportDSAggregateTable"; }
        }

        protected override void ReadOnlyStateChanged()
        {
            base.ReadOnlyStateChanged();

            // The editor may not have been created yet, so the change is forwarded only when it
            // exists.
            if(SpecialEditor != null)
            {
                ((ComplexDataSourceControl2)SpecialEditor).UpdateReadOnlyState(IsReadOnly);
            }
        }

        /// <summary>
        /// The base checks run first and their message is returned unchanged; the cast assumes the
        /// sheet edits a ComplexDataSource2Descriptor.
        /// </summary>
        public override bool Validate(out string message)
        {
            if(!base.Validate(out message))
            {
                return false;
            }

            // проверим столбцы
            if(((ComplexDataSource2Descriptor)DataSourceDescriptor).Columns.Length < 1)
            {
                message = Strings.DataSourceColumnsNotSet;
                return false;
            }

            message = String.Empty;
            return true;
        }

        protected override UserControl CreateSpecialEditor()
        {
            return new ComplexDataSourceControl2(this);
        }

        #endregion
    }
}
