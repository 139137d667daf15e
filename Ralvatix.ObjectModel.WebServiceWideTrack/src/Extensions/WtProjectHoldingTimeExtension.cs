using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Extensions
{
	/// <summary>
	/// Расширение канала, содержащее значение HoldingTime для WideTrack Projects
	/// </summary>
	/// <remarks>
	/// Преобразует значение HoldingTime в значение тиков с точностью до секунд
	/// в соответствии с требованиями WideTrack Projects
	/// </remarks>
	internal class WtProjectHoldingTimeExtension : IWtContextChannelExtension
	{
		#region Поля

		/// <summary>
		/// Always zero or positive. Every constructor stores Math.Abs of the value.
		/// </summary>
		private readonly Int64 m_HoldingTimeInTicks;

		#endregion //Поля

		#region Свойства

		/// <summary>
		/// Тег заголовка в контексте пересылаемых сообщений
		/// </summary>
		private String HeaderName
		{ get { return (WtExtensionParam.ProjectHoldingTime.ToString ()); } }

		/// <summary>
		/// Пространство имен заголовка в контексте пересылаемых сообщений
		/// </summary>
		private String HeaderNamespace
		{ get { return (WtWebServiceNamespaces.Projects); } }

		#endregion //Свойства
		#region Статические функции

		/// <summary>
		/// The argument has static type Object, so this always uses the Object constructor, even
		/// when a TimeSpan or Int64 is boxed inside.
		/// </summary>
		internal static IWtContextChannelExtension Create (Object holdingTime)
		{ return (new WtProjectHoldingTimeExtension (holdingTime)); }

		#endregion //Статические функции
		#region Инициализация и завершение

		internal WtProjectHoldingTimeExtension (Object time)
		{
			try
			{
				// Any IConvertible value is taken as seconds: 90 gives 90 × 10,000,000 =
				// 900,000,000 ticks. A value that is not IConvertible must be a TimeSpan, or the
				// cast throws. Math.Abs throws OverflowException for Int64.MinValue.
				var timeval = time as IConvertible;
				m_HoldingTimeInTicks = Math.Abs (
					(timeval != null) ? Convert.ToInt64 (timeval) * TimeSpan.TicksPerSecond
										: ((TimeSpan) time).Ticks);
			}
			catch (Exception ex)
			{
				if (Log.System.Switch.ShouldTrace (System.Diagnostics.TraceEventType.Warning))
					Log.System.TraceData (
						System.Diagnostics.TraceEventType.Warning, 0,
						StringUtilities.Format ("Ошибка преобразования объекта в WideTrack ProjectHoldingTime - {0}", ex));
				// The failure is logged as a warning and then rethrown, so no instance is created.
				throw;
			}
		}
		/// <summary>
		/// Passes its ticks on unchanged. No rounding to seconds happens on this path.
		/// </summary>
		internal WtProjectHoldingTimeExtension (TimeSpan period)
			: this (period.Ticks)
		{ }
		internal WtProjectHoldingTimeExtension (Int64 ticks)
		{ m_HoldingTimeInTicks = Math.Abs (ticks); }

		#endregion //Инициализация и завершение

		#region Расширяемость

		/// <summary>
		/// Прикрепляет расширение к каналу
		/// </summary>
		/// <param name="owner">Канал, к которому присоединяется расширение</param>
		public void Attach (IContextChannel owner)
		{ }

		/// <summary>
		/// Открепляет расширение от канала
		/// </summary>
		/// <param name="owner">Канал, от которого открепляется расширение</param>
		public void Detach (IContextChannel owner)
		{ }

		#endregion //Расширяемость

		#region IWtContextChannelExtension

		/// <summary>
		/// Свойства расширения в строковом представлении
		/// </summary>
		public String Info
		{
			get
			{
				// For example, 900,000,000 ticks is shown as "HoldingTime = 00:01:30".
				return (StringUtilities.Format (
						"HoldingTime = {0}",
						new TimeSpan (m_HoldingTimeInTicks).ToString ()));
			}
		}

		/// <summary>
		/// Метод, вызываемый перед отправкой сообщения
		/// </summary>
		/// <param name="request">Пересылаемое сообщение</param>
		public void BeforeSend (Message request)
		{
			// A null message is skipped.
			if (request == null)
				return;
			// Header name "ProjectHoldingTime" in the Projects namespace. The value is sent as an
			// Int64 tick count.
			request.Headers.Add (
				MessageHeader.CreateHeader (
					this.HeaderName, this.HeaderNamespace,
					m_HoldingTimeInTicks));
		}

		/// <summary>
		/// Метод, вызываемый после чтения ответа на сообщение
		/// </summary>
		/// <param name="reply">Ответ на сообщение</param>
		public void AfterReceive (Message reply)
		{ }

		#endregion //IWtContextChannelExtension

	}
}
