using System;

namespace Ralvatix.TDS.Tools
{
	/// <summary>
	/// Описание тега
	/// </summary>
	public struct STagInfo
	{
		/// <summary>
		/// Идентификатор тега
		/// </summary>
		public Guid nID;
		/// <summary>
		/// имя тега
		/// </summary>
		public String sName;
		/// <summary>
		/// Апертура записи тега
		/// </summary>
		public string sDataDamp;
	}
}
