using System.Globalization;

using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Security;

namespace Ralvatix.SCADA.WebControl
{
	/// <summary>
	/// Лицензия на количество одновременных web-сессий WebControl; в демо-режиме допускается одна.
	/// </summary>
	class WebControlSessionsLicense : LicenseBase
	{
		private const string Key = "WebControl.Sessions";
		private const int MaximumInDemoCount = 1;

		public override string ComponentName
		{
			get { return Key; }
		}

		public override string Description
		{
			get { return Strings.WebControlSessionsLicenseDescription; }
		}

		public override bool IsPublic
		{
			get { return true; }
		}

		public override string MaximumInDemo
		{
			get { return MaximumInDemoCount.ToString(CultureInfo.CurrentUICulture); }
		}

		/// <summary>
		/// The web sessions the application server holds now.
		/// </summary>
		protected override int Count()
		{
			return WebControlApplication.Instance.UserSessionsCount;
		}
	}
}
