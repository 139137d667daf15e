namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Серверный обработчик сервиса, выдаваемый процессом сессии по remoting
	/// (<see cref="IApplicationServerProcess.GetServiceHandler"/>) и приводимый клиентом к интерфейсу сервиса.
	/// </summary>
	public abstract class ApplicationServerServiceHandler : MarshalByRefObject
	{
		private static readonly Dictionary<Guid, ApplicationServerServiceHandler> s_handlers =
			new Dictionary<Guid, ApplicationServerServiceHandler>();
		private static readonly Dictionary<Type, Guid> s_presentationTypeCodes = new Dictionary<Type, Guid>();

		/// <summary>
		/// Код типа сервиса.
		/// </summary>
		protected abstract Guid ServiceTypeCode { get; }

		/// <summary>
		/// Registers the handler under its type code, and that code for the presentation type it serves
		/// (the first handler registered for a presentation type keeps it).
		/// </summary>
		public static void Register(ApplicationServerServiceHandler handler, Type presentationType)
		{
			ConstraintUtilities.NotNull(handler, "handler");
			ConstraintUtilities.NotNull(presentationType, "presentationType");
			lock (s_handlers)
			{
				s_handlers[handler.ServiceTypeCode] = handler;
				if (!s_presentationTypeCodes.ContainsKey(presentationType))
					s_presentationTypeCodes[presentationType] = handler.ServiceTypeCode;
			}
		}

		/// <summary>
		/// The handler registered for the type code, or null when none is.
		/// </summary>
		public static ApplicationServerServiceHandler CreateHandler(Guid serviceTypeCode)
		{
			lock (s_handlers)
			{
				ApplicationServerServiceHandler handler;
				return s_handlers.TryGetValue(serviceTypeCode, out handler) ? handler : null;
			}
		}

		/// <summary>
		/// The type code of the handler registered for the presentation type, or Guid.Empty.
		/// </summary>
		public static Guid GetPresentationTypeCode(Type presentationType)
		{
			lock (s_handlers)
			{
				Guid code;
				return presentationType != null && s_presentationTypeCodes.TryGetValue(presentationType, out code) ? code : Guid.Empty;
			}
		}
	}
}
