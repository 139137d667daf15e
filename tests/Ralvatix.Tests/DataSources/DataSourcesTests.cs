using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Xunit;

namespace Ralvatix.Tests.DataSources
{
    /// <summary>
    /// The aggregate table as the IDE reaches it after the plug-in's initializer ran: through the
    /// "DataSourceDescriptorWizard" wizards, 019's editor lookup and 058's custom serialization.
    /// </summary>
    public class DataSourcesTests
    {
        private static readonly Lazy<bool> Initialized = new Lazy<bool>(() =>
        {
            new Ralvatix.ObjectModel.DataSources.AssemblyInitializer().Initialize();
            return true;
        });

        private static DataSourceDescriptorWizard AggregateTableWizard()
        {
            Assert.True(Initialized.Value);
            return DataSourceDescriptorWizard.GetDataSourceDescriptorsWizards(null)
                .Cast<DataSourceDescriptorWizard>()
                .Single(wizard => wizard.GetType().Name == "ComplexDataSource2Wizard");
        }

        [Fact]
        public void WizardAddsAnAggregateTableWhoseEditorRefusesItWithoutColumns()
        {
            var descriptors = new DataSourceDescriptorsCollection(new List<DataSourceDescriptor>());

            DataSourceDescriptor descriptor = AggregateTableWizard().Activate("Table1", descriptors);

            Assert.Same(descriptor, descriptors.Single());
            Assert.Equal("Table1", descriptor.Name);
            Assert.Equal("ComplexDataSource2Descriptor", descriptor.GetType().Name);

            var sheet = DataSourceDescriptorWizard.GetEditor(descriptor);
            Assert.Equal("ComplexDataSourceDescriptorSheet", sheet.GetType().Name);
            sheet.DataSourceDescriptor = descriptor;
            string message;
            Assert.False(((Ralvatix.Tools.DataSources.Design.DataSourceDescriptorSheet)sheet).Validate(out message));
            Assert.Equal("The data source has no columns.", message);
        }

        [Fact]
        public void AggregateTableRoundTripsThroughCustomSerialization()
        {
            var descriptors = new DataSourceDescriptorsCollection(new List<DataSourceDescriptor>());
            DataSourceDescriptor descriptor = AggregateTableWizard().Activate("Table2", descriptors);

            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, descriptor);
            stream.Position = 0;
            var copy = new CustomSerializer().Deserialize<DataSourceDescriptor>(stream);

            Assert.Equal(descriptor.GetType(), copy.GetType());
            Assert.Equal("Table2", copy.Name);
            Assert.Equal(descriptor.GetExplotableParameters(), copy.GetExplotableParameters());
        }
    }
}
