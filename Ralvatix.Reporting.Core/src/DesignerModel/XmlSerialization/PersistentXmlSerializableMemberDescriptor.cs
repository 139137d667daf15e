namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	/// <summary>
	/// Specialized descriptor for serialization of ints and strings, which will be always
	/// serialized, independent of "default" value.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal class PersistentXmlSerializableMemberDescriptor<T> : XmlSerializableMemberDescriptor<T> 
	{
		public PersistentXmlSerializableMemberDescriptor (string memberName, GetMemberDelegate<T> getMethod, 
		                                                  DeserializeSimpleMemberDelegate deserializeMethod) :
			base(memberName, getMethod, deserializeMethod)
		{
		}

		/// <summary>
		/// With a null value the base writer still emits an empty element, which reads back as null
		/// or skips on deserialization.
		/// </summary>
		protected override bool ShouldSerialize(T memberValue)
		{
			return true;
		}
	}
}
