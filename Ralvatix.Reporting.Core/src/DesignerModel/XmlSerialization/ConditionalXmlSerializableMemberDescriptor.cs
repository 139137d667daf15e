/*
 * Member descriptor that decides whether to write a member by calling a caller-supplied predicate
 * instead of using the default-value check.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel.XmlSerialization
{
	internal class ConditionalXmlSerializableMemberDescriptor<T> : XmlSerializableMemberDescriptor<T>
	{
		private readonly Predicate<T> _serializationCriteria;

		public ConditionalXmlSerializableMemberDescriptor (string memberName, GetMemberDelegate<T> getMethod,
		                                                   DeserializeSimpleMemberDelegate deserializeMethod, Predicate<T> serializationCriteria) : 
			base(memberName, getMethod, deserializeMethod)
		{
			Constraints.CheckNotNull(serializationCriteria, "serializationCriteria");
			_serializationCriteria = serializationCriteria;
		}

		protected override bool ShouldSerialize(T memberValue)
		{
			// Example: with the predicate v => v != 1 on an int member, 0 is written and 1 is not,
			// the reverse of the inherited rule.
			if(_serializationCriteria(memberValue))
			{
				return true;
			}
			return false;
		}
	}
}
