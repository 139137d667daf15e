namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;

	/// <summary>
	/// Серверный обработчик сервиса, выдаваемый процессом сессии по remoting
	/// (<see cref="IApplicationServerProcess.GetServiceHandler"/>) и приводимый клиентом к интерфейсу сервиса.
	/// </summary>
	public abstract class ApplicationServerServiceHandler : MarshalByRefObject
	{
		/// <summary>
		/// Код типа сервиса.
		/// </summary>
		protected abstract Guid ServiceTypeCode { get; }
	}
}
