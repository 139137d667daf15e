namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;

	/// <summary>
	/// Открытый пользователем вид и время последнего обращения к нему.
	/// </summary>
	[Serializable]
	public struct OpenedViewInfo
	{
		private readonly String _viewName;
		private readonly DateTime _lastAccess;

		public OpenedViewInfo(String viewName, DateTime lastAccess)
		{
			_viewName = viewName;
			_lastAccess = lastAccess;
		}

		public String ViewName
		{
			get { return _viewName; }
		}

		public DateTime LastAccess
		{
			get { return _lastAccess; }
		}
	}
}
