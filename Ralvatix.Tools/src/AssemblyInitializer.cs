/*
 * Startup routine, marked with the Initializer attribute, that fills shared registries: type
 * converters for drawing and boolean types, object factories keyed by name or by type, a global
 * configuration item, and a binder mapping for a security token type name. Initialize touches the
 * system log and the IO error publisher first, then runs the private registration steps in a fixed
 * sequence.
 */
using System.Drawing;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Parameters.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.Tools
{
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        public void Initialize()
        {
            // The string is thrown away; the call exists only to evaluate Log.System before any
            // registration runs.
            Log.System.ToString();

            IOErrorPublisher.EnsureCreated();

            // Converters come first, then the factories registered by RegisterBindings, the
            // configuration item, the binder mapping and the serialization factories.
            RegisterTypeConverters();
            RegisterBindings();
            RegisterSettingsGroup();
            RegisterSerializationBindings();
            RegisterSerializationFactories();
        }

        private static void RegisterSerializationFactories()
        {
            // Three factories are registered under a string name as well as a type; the last two
            // are keyed by type alone.
            ObjectFactory.Register("ViewParameter", typeof(ViewParameter), ViewParameter.Load);
            ObjectFactory.Register("ParameterBinderValue", typeof(ParameterBinderValue), ParameterBinderValue.Load);
            ObjectFactory.Register("DateTimeInterval", typeof(DateTimeInterval), DateTimeInterval.Load);
            ObjectFactory.Register(typeof (SequenceParameterBinder), SequenceParameterBinder.Load);
            ObjectFactory.Register(typeof(RegistrationInformation), RegistrationInformation.Load);
        }

        private static void RegisterTypeConverters()
        {
            // The double name is needed because, inside namespace Ralvatix.Tools, a bare
            // TypeConverters resolves to the Ralvatix.Tools.TypeConverters namespace rather than
            // to the class inside it.
            TypeConverters.TypeConverters.RegisterTypeConverter(typeof(BrushX), new BrushXTypeConverter());
            TypeConverters.TypeConverters.RegisterTypeConverter(typeof(bool), new LBooleanConverter());
            TypeConverters.TypeConverters.RegisterTypeConverter(typeof(Color), new LColorConverter());
            TypeConverters.TypeConverters.RegisterTypeConverter(typeof(Font), new LFontConverter());
            TypeConverters.TypeConverters.RegisterTypeConverter(typeof(GraphicsUnit), new LGraphicsUnitConverter());
            TypeConverters.TypeConverters.RegisterTypeConverter(typeof (PointF), new PointFConverter());
        }

        private static void RegisterBindings()
        {
            // Despite the method name, these are ObjectFactory registrations that use each type's
            // Create method rather than Load.
            ObjectFactory.Register("ExchangeStrategy", typeof(ExchangeStrategy), ExchangeStrategy.Create);
            ObjectFactory.Register("ExchangeStrategyWithFrequency", typeof(ExchangeStrategyWithFrequency), ExchangeStrategyWithFrequency.Create);
        }

        private static void RegisterSettingsGroup()
        {
            GlobalConfiguration.RegisterItem(typeof(LogGlobalConfigurationItem), LogGlobalConfigurationItem.Create);
        }

        private static void RegisterSerializationBindings()
        {
            // worker security token
            Binder.Instance.AddTypeBinding("Ralvatix.Tools", "Ralvatix.Tools.Security.SecurityToken", typeof (Dummy));
        }

    }
}
