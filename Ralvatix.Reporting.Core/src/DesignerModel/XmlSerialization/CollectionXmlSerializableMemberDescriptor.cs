/*
 * Member descriptor for collections that writes the member only when it holds at least one item.
 */
using System.Collections;

namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	internal class CollectionXmlSerializableMemberDescriptor : XmlSerializableMemberDescriptor<ICollection>
	{
		public CollectionXmlSerializableMemberDescriptor(string memberName, GetMemberDelegate<ICollection> getMethod,
		                                                 DeserializeSimpleMemberDelegate deserializeMethod) : 
			base(memberName, getMethod, deserializeMethod)
		{
		}

		protected override bool ShouldSerialize(ICollection memberValue)
		{
			// The inherited check skips only null, so without this override an empty collection
			// would still be written.
			return memberValue != null && memberValue.Count > 0;
		}
	}
}
