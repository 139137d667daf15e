/*
 * Supplies a designer description fetched lazily from the string resources, with the text passed
 * to the constructor used as the resource key.
 */
using System;
using System.ComponentModel;
using Ralvatix.GraphicEngine.Primitives.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Resources
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event),
	Serializable()]
	sealed class LDescriptionAttribute: DescriptionAttribute
	{
		private Boolean m_localized;
		public LDescriptionAttribute(String description) : base(description) { }
		public override String Description
		{
			get
			{
				if (!m_localized)
				{
					// On first read only, the key is replaced by its resource text, and the key
					// itself is kept when no resource has that name.
					base.DescriptionValue = LR.GetString(base.DescriptionValue) ?? base.DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}
}
