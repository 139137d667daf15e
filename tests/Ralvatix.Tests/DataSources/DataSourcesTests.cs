/*
 * Checks the aggregate table as reached through the DataSources plug-in after its
 * AssemblyInitializer has run once. Each test finds the wizard by its type name and creates a
 * descriptor in a fresh collection. The tests then check that the editor sheet rejects a table
 * without columns, and that the toolbar's first button opens the column editor dialog. They also
 * check that a CustomSerializer round trip keeps the type, name and parameters. The last test
 * turns a binary-serialized old ComplexDataSource into a ComplexDataSource2Descriptor that keeps
 * its column settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Xunit;

namespace Ralvatix.Tests.DataSources
{
    /// <summary>
    /// The aggregate table as the IDE reaches it after the plug-in's initializer ran: through the
    /// "DataSourceDescriptorWizard" wizards, 019's editor lookup and 058's custom serialization.
    /// </summary>
    public class DataSourcesTests
    {
        /// <summary>
        /// The static Lazy runs the plug-in initializer at most once for all tests in the class,
        /// even if tests run in parallel.
        /// </summary>
        private static readonly Lazy<bool> Initialized = new Lazy<bool>(() =>
        {
            new Ralvatix.ObjectModel.DataSources.AssemblyInitializer().Initialize();
            return true;
        });

        private static DataSourceDescriptorWizard AggregateTableWizard()
        {
            Assert.True(Initialized.Value);
            // Single throws unless exactly one registered wizard has this type name.
            return DataSourceDescriptorWizard.GetDataSourceDescriptorsWizards(null)
                .Cast<DataSourceDescriptorWizard>()
                .Single(wizard => wizard.GetType().Name == "ComplexDataSource2Wizard");
        }

        [Fact]
        public void WizardAddsAnAggregateTableWhoseEditorRefusesItWithoutColumns()
        {
            // Activate adds the new descriptor to this collection, which is checked with Single
            // below.
            var descriptors = new DataSourceDescriptorsCollection(new List<DataSourceDescriptor>());

            DataSourceDescriptor descriptor = AggregateTableWizard().Activate("Table1", descriptors);

            Assert.Same(descriptor, descriptors.Single());
            Assert.Equal("Table1", descriptor.Name);
            Assert.Equal("ComplexDataSource2Descriptor", descriptor.GetType().Name);

            var sheet = DataSourceDescriptorWizard.GetEditor(descriptor);
            Assert.Equal("ComplexDataSourceDescriptorSheet", sheet.GetType().Name);
            sheet.DataSourceDescriptor = descriptor;
            string message;
            // A freshly activated table has no columns, so Validate returns false and sets the
            // message.
            Assert.False(((Ralvatix.Tools.DataSources.Design.DataSourceDescriptorSheet)sheet).Validate(out message));
            Assert.Equal("The data source has no columns.", message);
        }

        [Fact]
        public void AddColumnButtonOpensTheColumnEditor()
        {
            // As the presentation's data sources editor shows the sheet (019's AddDataSourcePage); the column editor's
            // tab pages had error provider settings, and Mono's error provider adds its window to their TabControl.
            var descriptors = new DataSourceDescriptorsCollection(new List<DataSourceDescriptor>());
            DataSourceDescriptor descriptor = AggregateTableWizard().Activate("Table4", descriptors);
            var sheet = DataSourceDescriptorWizard.GetEditor(descriptor);
            sheet.DataSourceDescriptor = descriptor;
            // An empty parameter collection is supplied together with the descriptor collection
            // the table lives in.
            sheet.ParameterDescriptors = new ParameterDescriptorsCollection(new List<IParameterDescriptor>());
            sheet.DataSourceDescriptors = descriptors;
            bool opened = false;
            // The form, the click and the dialog all run inside UiThread.Run; the flag is read
            // after it returns.
            UiThread.Run(() =>
            {
                using (var form = new Form())
                {
                    form.Controls.Add(sheet.CreateEditor());
                    form.Show();
                    // The control named "ToolBar" is looked up on the shown form, and its first
                    // item is clicked.
                    var bar = (ToolStrip)ModalDriver.Find(form, "ToolBar");
                    // The handler records whether the "ColumnEditorDialog" is visible, then
                    // cancels it so the modal call returns.
                    ModalDriver.Run(() => bar.Items[0].PerformClick(), ModalDriver.On("ColumnEditorDialog", dialog =>
                    {
                        opened = dialog.Visible;
                        dialog.DialogResult = DialogResult.Cancel;
                    }));
                }
            });
            Assert.True(opened);
        }

        [Fact]
        public void AggregateTableRoundTripsThroughCustomSerialization()
        {
            var descriptors = new DataSourceDescriptorsCollection(new List<DataSourceDescriptor>());
            DataSourceDescriptor descriptor = AggregateTableWizard().Activate("Table2", descriptors);

            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, descriptor);
            // The stream is rewound so deserialization reads from the start of what was just
            // written.
            stream.Position = 0;
            var copy = new CustomSerializer().Deserialize<DataSourceDescriptor>(stream);

            Assert.Equal(descriptor.GetType(), copy.GetType());
            Assert.Equal("Table2", copy.Name);
            Assert.Equal(descriptor.GetExplotableParameters(), copy.GetExplotableParameters());
        }

        [Fact]
        public void AnOldAggregateTableStillLoadsAndBecomesTheCurrentDescriptorWithItsColumns()
        {
            Assert.True(Initialized.Value);
            Assembly dataSources = typeof(Ralvatix.ObjectModel.DataSources.AggregateType).Assembly;
            Type oldType = dataSources.GetType("Ralvatix.ObjectModel.DataSources.ComplexDataSource", true);
            Type columnType = dataSources.GetType("Ralvatix.ObjectModel.DataSources.ColumnSettings", true);
            // The old type is built with only a name; its columns are set by reflection below.
            var old = Activator.CreateInstance(oldType, "OldTable");
            Array columns = Array.CreateInstance(columnType, 1);
            // One column, "Level": no locators, read from history, summed over a one-day window
            // rounded from the beginning, group "G", and three empty strings.
            columns.SetValue(Activator.CreateInstance(columnType, "Level", Ralvatix.Tools.AttributeValue.TypeCode.Double,
                new Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator[0], true, Ralvatix.ObjectModel.DataSources.AggregateType.Sum,
                new Ralvatix.Tools.DateTimeTools.DateTimeInterval(1, Ralvatix.Tools.DateTimeTools.DateTimeUnit.Day,
                    Ralvatix.Tools.DateTimeTools.DateTimeRounding.FromBegin, 1, Ralvatix.Tools.DateTimeTools.DateTimeUnit.Hour), "G", "", "", ""), 0);
            oldType.GetProperty("Columns").SetValue(old, columns, null);

            // An old project holds it binary-serialized.
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, old);
            stream.Position = 0;
            // BinaryFormatter writes and reads the old object whole, and the result is read back
            // as a ReportDataSource.
            var loaded = (Ralvatix.Reporting.Core.Model.ReportDataSource)formatter.Deserialize(stream);

            // ToDataSourceDescriptor is expected to produce the current descriptor type while
            // keeping the name and columns.
            DataSourceDescriptor descriptor = loaded.ToDataSourceDescriptor();
            Assert.Equal("ComplexDataSource2Descriptor", descriptor.GetType().Name);
            Assert.Equal("OldTable", descriptor.Name);
            var copied = (Array)descriptor.GetType().GetProperty("Columns").GetValue(descriptor, null);
            // Each column is written as "Name/AggregateType/SettingsGroup" and the columns are
            // joined with commas, so the single column gives "Level/Sum/G".
            Assert.Equal("Level/Sum/G", string.Join(",", copied.Cast<object>().Select(column => columnType.GetProperty("Name").GetValue(column, null) + "/"
                + columnType.GetProperty("AggregateType").GetValue(column, null) + "/" + columnType.GetProperty("SettingsGroup").GetValue(column, null))));
        }
    }
}
