namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Base type of source object
	/// </summary>
	internal abstract class WTWebSourceObjectBase
	{
		/// <summary>
		/// The remote object being wrapped; every wrapper property reads it by reflection on each
		/// access.
		/// </summary>
		private object m_SourceObject;
		internal WTWebSourceObjectBase(object source)
		{
			m_SourceObject = source;
		}

		/// <summary>
		/// Source object
		/// </summary>
		public virtual object SourceObject
		{
			get { return m_SourceObject; }
			set { m_SourceObject = value; }
		}
	}
}
