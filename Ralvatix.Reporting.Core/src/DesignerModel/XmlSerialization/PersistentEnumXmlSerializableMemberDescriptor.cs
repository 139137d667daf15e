namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	/// <summary>
	/// Specialized descriptor for serialization of enumerations, which will be always
	/// serialized, independent of "default" value.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal class PersistentEnumXmlSerializableMemberDescriptor<T> : EnumXmlSerializableMemberDescriptor<T> where T : struct
	{
		public PersistentEnumXmlSerializableMemberDescriptor(string memberName, GetMemberDelegate<T> getMethod, DeserializeSimpleMemberDelegate deserializeMethod)
			: base(memberName, getMethod, deserializeMethod)
		{
		}

		/// <summary>
		/// Always true, so the zero-valued enum member is persisted as well.
		/// </summary>
		protected override bool ShouldSerialize(T memberValue)
		{
			return true;
		}
	}
}
