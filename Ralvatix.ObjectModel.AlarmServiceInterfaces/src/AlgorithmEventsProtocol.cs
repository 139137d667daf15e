using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
	/// <summary>
	/// Вспомогательный класс для функции "Экран протокола событий". 
	/// Осуществляет вызов функции "Экран протокола событий" из скрипта по фильтрам, применённым при конфигурировании изображения.
	/// </summary>
	public static class AlgorithmEventsProtocol
	{
		/// <summary>
		/// Функция модуля, позволяющего работать с алгоритмом "Экран протокола событий".
		/// </summary>
		/// <param name="moduleClient">Интерфейс для обращения к функциям и свойствам IScriptModuleClient</param>
		/// <param name="algorithmGuid">Идентификатор алгоритма</param>
		/// <exception cref="System.ArgumentNullException">Аргумент является пустой ссылкой (Nothing в Visual Basic)</exception>
		public static void FunctionExpression(IScriptModuleClient moduleClient, Guid algorithmGuid)
		{
			// Both arguments are required. An empty Guid is rejected with ArgumentNullException,
			// not ArgumentException.
			if (moduleClient == null)
				throw new ArgumentNullException("moduleClient", Strings.ArgumentNull);

			if (algorithmGuid == Guid.Empty)
				throw new ArgumentNullException("algorithmGuid", Strings.ArgumentNull);

			// Сервис менеджера сигнализации
			IAlarmManager alarmManager;
			// The alarm manager has to come from the owner object. An owner that is not an
			// IServiceProvider is reported as a null moduleClient.
			IServiceProvider serviceProvider = moduleClient.OwnerObject as IServiceProvider;
			if (serviceProvider != null)
			{
				// GetService can return null here. That value is passed on to AlgorithmHelper
				// without being checked.
				alarmManager = (IAlarmManager)serviceProvider.GetService(typeof(IAlarmManager));
			}
			else
			{
				throw new ArgumentNullException("moduleClient", Strings.ArgumentNull);
			}

			// Получение фильтра
			IAlgorithmEventsProtocol algTable = (IAlgorithmEventsProtocol) ((IAlgorithmBasedScriptModuleClient)moduleClient).GetAlgorithm(algorithmGuid);

			// An unknown algorithmGuid that resolves to null opens nothing and does not throw.
			if (algTable != null)
			{
				IDataSourcesAndParametersRuntimeProvider dataSourcesProvider = (IDataSourcesAndParametersRuntimeProvider)Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), ((Algorithm)algTable).Client);

				// IsWindow decides between a separate window and a tab. Both get the same filters,
				// unification, parameters and data-source provider.
				if (algTable.IsWindow)
				{
					AlgorithmHelper.OpenWindow(alarmManager, algTable.Filters, algTable.Unification, algTable.Parameters, dataSourcesProvider);
				}
				else
				{
					AlgorithmHelper.OpenTab(alarmManager, algTable.Filters, algTable.Unification, algTable.Parameters, dataSourcesProvider);
				}
			}
		}
	}//class AlgorithmEventsProtocol
}//namespace
