/*
 * Prepares the scripting assembly for use when it is picked up as an initializer. Initialize
 * creates the scripting trace source, registers a Font converter, connects script verification to
 * the global verification manager, maps old serialized type names to current types, and registers
 * script modules for searching. It then registers the script editor settings and sets up Krugol
 * script assembly support. Errors from the Krugol step never leave Initialize: a
 * KrugolSupportException is ignored and any other exception goes to the scripting trace, so the
 * earlier registrations stay in place.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.EventsBasedScripting;
using Ralvatix.Tools.Scripting.KrugolSupport;
using Ralvatix.Tools.Scripting.ScriptEditorSettings;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.FindServices;

namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Класс-инициализатор данной сборки.
	/// </summary>
	[Initializer]
	public class AssemblyInitializer: IInitializable
	{
		#region IInitializable members

		public void Initialize()
		{
            // Creates the "Scripting" trace source at Error level right away; ScriptingLog.Trace
            // would otherwise create it on first use.
            ScriptingLog.EnsureCreated();
			RegisterTypeConvertors();
			RegisterVerificationRules();
			RegisterDeserializationBindings();
			RegisterFindTypes();
            
            // Настройки редактора скриптов.
            GlobalConfiguration.RegisterItem(typeof(ScriptEditorGlobalConfigurationItem),
                ScriptEditorGlobalConfigurationItem.Create );

			// Добавляем возможность создания сборок скрипта.
			try
			{
				var manager = new KrugolSupportManager();
				manager.InitializeKrugolAssembly();
			}
			catch(KrugolSupportException)
			{
				// Сообщения об этой ошибке нигде не пишем.
			}
			catch(System.Exception e)
			{
				// Any other failure is written to the scripting trace rather than rethrown.
				Log.TraceError(ScriptingLog.Trace, e, null, false);
			}
		}

		#endregion

		#region Методы класса

		private static void RegisterFindTypes()
		{
			// Puts ScriptModule in the Scripts group of the find services.
			FindObjectRegistrator.RegisterType(typeof(ScriptModule), FindTypeGroup.Scripts);			
		}

		private static void RegisterTypeConvertors()
		{
			// Registers the converter for Font in the shared TypeConverters registry, so it
			// affects every Font conversion that uses that registry.
			TypeConverters.TypeConverters.RegisterTypeConverter(typeof(Font), new LFontConverter());
		}

		private static void RegisterVerificationRules()
		{
			// Replaces whatever scripts verificator the global VerificationManager held with the
			// ScriptVerifyManager singleton.
			VerificationManager.Instance.ScriptsVerificator = ScriptVerifyManager.Instance;
		}

		/// <summary>
		/// Регистрирует текущую сборку как ту, которая должна использоваться для десериализации типов, используемых
		/// модулями скриптов.
		/// </summary>
		private static void RegisterDeserializationBindings()
		{
			// Data stored under the old name ArgumentInfo in this assembly is read back as
			// Argument.
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.ArgumentInfo", typeof(Argument));

			// Двигатель интерпретации скриптов. Двигатель один для всех типов скриптов
			Ralvatix.Tools.CustomSerialize.Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.ArgumentEngine", typeof(ArgumentEngineWithBoundValues));
			// Along with the line above and the line below, three legacy engine names resolve to
			// ArgumentEngineWithBoundValues, including one in the Arguments namespace.
			Ralvatix.Tools.CustomSerialize.Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.BindedArgumentEngine", typeof(ArgumentEngineWithBoundValues));
			Ralvatix.Tools.CustomSerialize.Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.Arguments.BindedArgumentEngine", typeof(ArgumentEngineWithBoundValues));

			// Объекты, отвечающие за событийный метод программирования
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.EventHandlerItem", typeof(EventHandlerItem));
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.EventHandlerItemCollection", typeof(EventHandlerItemCollection));
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.EventItem", typeof(EventItem));
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.EventItemCollection", typeof(EventItemCollection));
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.EventSourceItem", typeof(EventSourceItem));
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.EventSourceItemCollection", typeof(EventSourceItemCollection));
			// Зарегистрируем модуль скриптов
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.ScriptModule", typeof(EventsBasedScriptModule));
			// Сборка скриптов
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.Engine", typeof(EventsBasedScriptAssembly));
			// Stored EngineData objects load as ScriptAssemblySharedData, which reads them through
			// its custom deserialization constructor.
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.EngineData", typeof(ScriptAssemblySharedData));
			// A stored ArgumentInfoCollection is read through the nested
			// ArgumentEngine.ArgumentCollectionSerialization type.
			Binder.Instance.AddTypeBinding("Ralvatix.Tools.Scripting", "Ralvatix.Tools.Scripting.ArgumentInfoCollection", typeof(ArgumentEngine.ArgumentCollectionSerialization));
		}

		#endregion
	}
}
