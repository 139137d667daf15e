namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Collections.Generic;
	using System.Web;

	/// <summary>
	/// Обработчик сервиса на стороне сайта: знает проект и код типа сервиса, по которым берется
	/// серверный <see cref="ApplicationServerServiceHandler"/>. Типы обработчиков регистрируются
	/// по коду типа представления при старте сайта.
	/// </summary>
	public abstract class ClientSideServiceHandler
	{
		private static readonly Dictionary<Guid, Type> s_handlerTypes = new Dictionary<Guid, Type>();

		protected string m_projectName;

		protected Guid m_projectItemId;

		/// <summary>
		/// Регистрирует тип обработчика для кода типа представления.
		/// </summary>
		public static void Register(Guid typeCode, Type handlerType)
		{
			ConstraintUtilities.NotNull(handlerType, "handlerType");
			lock (s_handlerTypes)
			{
				s_handlerTypes[typeCode] = handlerType;
			}
		}

		/// <summary>
		/// Тип обработчика, зарегистрированный для кода, или null.
		/// </summary>
		protected static Type GetRegisteredType(Guid typeCode)
		{
			Type result;
			lock (s_handlerTypes)
			{
				s_handlerTypes.TryGetValue(typeCode, out result);
			}
			return result;
		}

		/// <summary>
		/// Код типа сервиса.
		/// </summary>
		public abstract Guid ServiceTypeCode { get; }

		/// <summary>
		/// Имя проекта (источника данных).
		/// </summary>
		public string ProjectName
		{
			get { return m_projectName; }
		}

		/// <summary>
		/// Идентификатор элемента проекта.
		/// </summary>
		public Guid ProjectItemId
		{
			get { return m_projectItemId; }
		}

		/// <summary>
		/// Читает параметры обработчика из запроса.
		/// </summary>
		protected abstract void Initialize(HttpContext context);
	}
}
