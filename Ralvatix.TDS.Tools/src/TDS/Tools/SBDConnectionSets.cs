using System;

namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Строка подключения к БД
	/// </summary>
	[Serializable]
	public struct SBDConnectionSets
	{
		/// <summary>
		/// Первый параметр подключения
		/// </summary>
		public string sParam1;
		/// <summary>
		/// Второй параметр подключения
		/// </summary>
		public string sParam2;
		/// <summary>
		/// Путь
		/// </summary>
		public string sPatch;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="sParam1">Первый параметр подключения</param>
		/// <param name="sParam2">Второй параметр подключения</param>
		/// <param name="sPatch">Путь</param>
		public SBDConnectionSets(string sParam1, string sParam2, string sPatch)
		{
			this.sParam1 = sParam1;
			this.sParam2 = sParam2;
			this.sPatch = sPatch;
		}
		/// <summary>
		/// Свойство для чтения первого параметра подключения
		/// </summary>
		public Guid ID
		{
			// sParam1 must hold Guid text; a null value or other text throws on every read.
			get { return new Guid(this.sParam1);}
		}
	}
}
