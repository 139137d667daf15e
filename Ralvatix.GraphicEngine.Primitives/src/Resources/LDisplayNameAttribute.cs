/*
 * Supplies a display name for classes and members, read from the string resources on first access
 * with the passed text as the key.
 */
using System;
using System.ComponentModel;
using Ralvatix.GraphicEngine.Primitives.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Resources
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event),
	Serializable()]
	sealed class LDisplayNameAttribute: DisplayNameAttribute
	{
		private Boolean m_localized;
		public LDisplayNameAttribute(String displayName) : base(displayName) {	}
		public override String DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// This runs once. A missing resource leaves the key as the shown name, so key
					// "Foo" with no entry displays "Foo".
					base.DisplayNameValue = LR.GetString(base.DisplayNameValue) ?? base.DisplayNameValue;
					m_localized = true;
				}
				return base.DisplayNameValue;
			}
		}
	}
}
