namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;

	/// <summary>
	/// Параметры запроса клиента, по которым сервер находит открытый вид пользователя.
	/// </summary>
	[Serializable]
	public class RequestParams
	{
		public string UserName { get; set; }

		public string SessionId { get; set; }

		public string ProjectName { get; set; }

		public Guid ProjectItemId { get; set; }

		public Guid TreeId { get; set; }

		public Guid ObjectId { get; set; }

		public string PresentationName { get; set; }

		public Guid DesktopId { get; set; }
	}
}
