namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Wraps source implementation of a tag attribute descriptor
	/// </summary>
	internal class WTWebTagAttributeDescriptorWrapper : WTWebSourceObjectBase
	{
		internal WTWebTagAttributeDescriptorWrapper(object source) : base(source) { }
		/// <summary>
		/// True if tag attribute is read only
		/// </summary>
		public bool IsReadOnly
		{
			get { return (bool)WtTypeConverterHelper.ReadProperty(SourceObject, "IsReadOnly"); }
		}
		/// <summary>
		/// Tag attribute name
		/// </summary>
		public string Name
		{
			get { return (string)WtTypeConverterHelper.ReadProperty(SourceObject, "Name"); }
		}
		/// <summary>
		/// Tag attribute type id
		/// </summary>
		public int TypeId
		{
			// The source must hold a boxed int, or the unboxing cast throws InvalidCastException.
			get { return (int)WtTypeConverterHelper.ReadProperty(SourceObject, "TypeId"); }
		}
		/// <summary>
		/// Build inner type
		/// </summary>
		/// <returns>Inner type</returns>
		public Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagAttributeItem BuildInnerType()
		{
			return new Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagAttributeItem(Name, TypeId, IsReadOnly);
		}
	}
}
