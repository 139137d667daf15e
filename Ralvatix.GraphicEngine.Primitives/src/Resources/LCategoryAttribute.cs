/*
 * Gives properties, fields and events a designer category whose text is the string resource keyed
 * by the given category name, looked up through LR.
 */
using System;
using System.ComponentModel;
using Ralvatix.GraphicEngine.Primitives.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Resources
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event),
	Serializable()]
	sealed class LCategoryAttribute: CategoryAttribute
	{
		public LCategoryAttribute(String category) : base(category) {}
		protected override String GetLocalizedString(String name)
		{
			return LR.GetString(name);
		}
	}
}
