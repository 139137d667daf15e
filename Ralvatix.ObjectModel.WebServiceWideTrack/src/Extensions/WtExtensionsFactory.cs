/*
 * Keeps one static map from WtExtensionParam keys to factory delegates and builds channel
 * extensions from it. Callers register a delegate per key first; Create then looks up the delegate
 * for a key and invokes it with the supplied value.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Extensions
{
	internal class WtExtensionsFactory
	{
		#region Делегаты, структуры и перечисления

		/// <summary>
		/// Сигнатура метода для создания объектов с интерфейсом IWtContextChannelExtension
		/// </summary>
		/// <param name="valueParam">Значение параметра, передаваемое в контруктор
		/// создаваемого типа</param>
		/// <returns>Объект, созданный соответствии с переданным параметром
		/// и имеюший интерфейс IWtContextChannelExtension</returns>
		public delegate IWtContextChannelExtension CreateContextChannelExtensionDelegate (
			Object valueParam);

		#endregion //Делегаты, структуры и перечисления

		#region Переменные и константы

		/// <summary>
		/// Static, so every registration is shared by all users of the factory for the lifetime of
		/// the process.
		/// </summary>
		private static readonly IDictionary<WtExtensionParam,
			CreateContextChannelExtensionDelegate> ParamToDelegateMap
			= new Dictionary<WtExtensionParam,
				CreateContextChannelExtensionDelegate> ();

		#endregion //Переменные и константы

		#region СЕРВИСНЫЕ МЕТОДЫ

		internal static void RegisterContextChannelExtension (
			WtExtensionParam prm,
			CreateContextChannelExtensionDelegate createDelegate)
		{
			// Dictionary.Add throws ArgumentException for a key that is already present, so each
			// key can be registered only once.
			ParamToDelegateMap.Add (prm, createDelegate);
		}

		internal static IWtContextChannelExtension Create (WtExtensionParam prm, Object valuePrm)
		{
			// Any exception is caught, whether the key has no registered delegate or the delegate
			// itself throws. It is logged as an error with the key in the message, and the caller
			// receives null instead of an exception.
			try
			{ return ParamToDelegateMap[prm] (valuePrm); }
			catch (Exception ex) // SilentException
			{
				WebServiceClientLog.Trace.TraceData (
					System.Diagnostics.TraceEventType.Error, 0,
					new WebSvcException (
						String.Format ("WtExtensionsFactory.Create: id \"{0}\" not found", prm), ex),
					ex);
			}
			return (null);
		}

		#endregion //СЕРВИСНЫЕ МЕТОДЫ
	}
}
