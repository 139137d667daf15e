using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces
{
    /// <summary>
    /// Регистрирует сборку в процессе инициализации модели
    /// </summary>
	[InitializerAttribute]
	public class AssemblyInitializer : IInitializable
    {
        /// <summary>
        /// Метод инициализации сборки
        /// </summary>
        public void Initialize()
        {
            RegisterSerializationFactories();
        }

        /// <summary>
		/// Регистрация методов сериализации
		/// </summary>
		static private void RegisterSerializationFactories()
		{
            // The names registered here are the type keys the custom serializer writes and matches
            // on load, so renaming either one breaks reading saved bindings.
            ObjectFactory.Register("ScheduleBinder", typeof(ScheduleBinder), ScheduleBinder.Create);
            // ScheduleLocator.Load reads a version number first and throws on any version other
            // than 1.
            ObjectFactory.Register("ScheduleLocator", typeof(ScheduleLocator), ScheduleLocator.Load);
		}
    }
}
