namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Text;
	using System.Web;

	/// <summary>
	/// Обработчик представления (вида проекта) на стороне сайта: параметры вида из запроса,
	/// адрес страницы вида и имена его cookie.
	/// </summary>
	public abstract class PresentationHandler : ClientSideServiceHandler
	{
		protected string m_presentationName;

		protected Guid m_treeId;

		protected Guid m_objectId;

		private bool? _showToolBar;

		/// <summary>
		/// Значок элемента проекта в дереве проекта.
		/// </summary>
		public const string ProjectItemImageUrl = "Images/ProjectItem.ico";

		/// <summary>
		/// Значок объекта в дереве проекта.
		/// </summary>
		public const string TaggedObjectImageUrl = "Images/TaggedObject.ico";

		/// <summary>
		/// Создает обработчик вида типа, зарегистрированного для кода <paramref name="typeCode"/>;
		/// null, если тип не зарегистрирован. С пользователем и сессией обработчик получает
		/// <see cref="RequestParams"/> для вызовов сервера.
		/// </summary>
		public static PresentationHandler Create(string userName, string sessionId, Guid typeCode, string name, string projectName,
												 Guid projectItemId, Guid treeId, Guid objectId, Guid desktopId, string valueParameters)
		{
			Type type = GetRegisteredType(typeCode);
			if (type == null)
			{
				return null;
			}

			PresentationHandler handler = (PresentationHandler)Activator.CreateInstance(type);
			handler.m_presentationName = name;
			handler.m_projectName = projectName;
			handler.m_projectItemId = projectItemId;
			handler.m_treeId = treeId;
			handler.m_objectId = objectId;
			handler.DesktopId = desktopId;
			handler.ValueParameters = valueParameters;
			if (userName != null || sessionId != null)
			{
				handler.RequestParams = handler.CreateRequestParams(userName, sessionId);
			}
			return handler;
		}

		/// <summary>
		/// Создает обработчик вида рабочего стола <paramref name="desktopId"/>.
		/// </summary>
		public static PresentationHandler Create(Guid typeCode, string name, string projectName, Guid projectItemId,
												 Guid treeId, Guid objectId, Guid desktopId, string valueParameters)
		{
			return Create(null, null, typeCode, name, projectName, projectItemId, treeId, objectId, desktopId, valueParameters);
		}

		/// <summary>
		/// Создает обработчик вида вне рабочего стола.
		/// </summary>
		public static PresentationHandler Create(Guid typeCode, string name, string projectName, Guid projectItemId,
												 Guid treeId, Guid objectId)
		{
			return Create(typeCode, name, projectName, projectItemId, treeId, objectId, Guid.Empty, null);
		}

		/// <summary>
		/// Значок вида.
		/// </summary>
		public abstract string ImageUrl { get; }

		/// <summary>
		/// Страница, показывающая вид.
		/// </summary>
		public abstract string PresentationPageName { get; }

		/// <summary>
		/// Показывать ли панель инструментов, если запрос этого не задает.
		/// </summary>
		protected virtual bool ShowToolBarByDefault
		{
			get { return true; }
		}

		public string PresentationName
		{
			get { return m_presentationName; }
		}

		public Guid TreeId
		{
			get { return m_treeId; }
		}

		public Guid ObjectId
		{
			get { return m_objectId; }
		}

		public Guid DesktopId { get; protected set; }

		public string ValueParameters { get; protected set; }

		public bool ShowToolBar
		{
			get { return _showToolBar ?? ShowToolBarByDefault; }
			set { _showToolBar = value; }
		}

		/// <summary>
		/// Окно, в которое страница вида отправляет свою форму: фрейм региона, в котором она открыта.
		/// </summary>
		public string TargetFrame
		{
			get { return HotSpots.NavigateTarget._self.ToString(); }
		}

		/// <summary>
		/// Параметры запроса для сервера; null, пока обработчик не прочитан из запроса.
		/// </summary>
		public RequestParams RequestParams { get; private set; }

		/// <summary>
		/// Адрес страницы вида.
		/// </summary>
		public string NavigateUrl
		{
			get { return CreatePageUrl(); }
		}

		/// <summary>
		/// Передает серверу значения параметров вида.
		/// </summary>
		public abstract void SetValueParameters(string userName, string sessionId, string valueParameters);

		protected override void Initialize(HttpContext context)
		{
			HttpRequest request = context.Request;
			m_projectName = request["ProjectName"];
			m_presentationName = request["Name"];
			m_projectItemId = ParseGuid(request["ProjectItemId"]);
			m_treeId = ParseGuid(request["TreeId"]);
			m_objectId = ParseGuid(request["ObjectId"]);
			DesktopId = ParseGuid(request["DesktopId"]);
			ValueParameters = request["ValueParameters"];
			bool showToolBar;
			if (bool.TryParse(request["ShowToolBar"], out showToolBar))
			{
				_showToolBar = showToolBar;
			}

			RequestParams = CreateRequestParams(context.User != null ? context.User.Identity.Name : null,
												context.Session != null ? context.Session.SessionID : null);
		}

		private RequestParams CreateRequestParams(string userName, string sessionId)
		{
			return new RequestParams
			{
				UserName = userName,
				SessionId = sessionId,
				ProjectName = m_projectName,
				ProjectItemId = m_projectItemId,
				TreeId = m_treeId,
				ObjectId = m_objectId,
				PresentationName = m_presentationName,
				DesktopId = DesktopId
			};
		}

		private static Guid ParseGuid(string value)
		{
			return string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
		}

		/// <summary>
		/// Запрос вида без страницы: проект, имя, тип и идентификаторы вида, рабочий стол и параметры.
		/// </summary>
		protected string CreateUrl()
		{
			StringBuilder url = new StringBuilder();
			url.Append("ProjectName=");
			url.Append(ProjectName);
			url.Append("&Name=");
			url.Append(PresentationName);
			url.Append("&Type=");
			url.Append(ServiceTypeCode);
			url.Append("&ProjectItemId=");
			url.Append(ProjectItemId);
			url.Append("&TreeId=");
			url.Append(TreeId);
			url.Append("&ObjectId=");
			url.Append(ObjectId);
			url.Append("&DesktopId=");
			url.Append(DesktopId);
			url.Append("&ValueParameters=");
			url.Append(ValueParameters);
			return url.ToString();
		}

		/// <summary>
		/// Адрес страницы вида с запросом и признаком панели инструментов.
		/// </summary>
		protected virtual string CreatePageUrl()
		{
			return PresentationPageName + "?" + CreateUrl() + "&ShowToolBar=" + ShowToolBar;
		}

		/// <summary>
		/// Имя cookie вида: проект, элемент, дерево, объект и имя вида, затем <paramref name="suffix"/>.
		/// </summary>
		protected string CreateCookieName(HttpContext context, string suffix)
		{
			return string.Concat(ProjectName, ":", ProjectItemId, ":", TreeId, ":", ObjectId, ":", PresentationName, suffix);
		}
	}
}
