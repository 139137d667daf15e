/*
 * Registers this assembly's hooks when the host runs its Initializer types: a wizard under the key
 * "DataSourceDescriptorWizard", a verification rule for ComplexDataSource2Descriptor, and Load
 * factories so the custom serializer can rebuild ComplexDataSource2Descriptor and ColumnSettings
 * objects.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.DataSources
{
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            RegisterWizards();
            RegisterVerificationRules();
            RegisterSerializationFactories();
        }

        private static void RegisterWizards()
        {
            Wizards.WizardBase.Register(
                "DataSourceDescriptorWizard",
                new ComplexDataSource2Wizard());
        }

        private static void RegisterVerificationRules()
        {
            Ralvatix.Tools.VerificationServices.VerificationManager.RegisterRule(
                typeof(ComplexDataSource2Descriptor),
                new VerificationServices.ComplexDataSourceDescriptorShouldBeValidRule());
        }

        private static void RegisterSerializationFactories()
        {
            // Each type is paired with its static Load, which builds an instance from an
            // ICustomDeserializer.
            ObjectFactory.Register(
                typeof(ComplexDataSource2Descriptor),
                ComplexDataSource2Descriptor.Load);

            ObjectFactory.Register(
                typeof(ColumnSettings),
                ColumnSettings.Load);
        }

        #endregion
    }
}
