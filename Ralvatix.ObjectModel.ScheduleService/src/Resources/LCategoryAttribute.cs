/*
 * Category attribute whose shown text comes from the Strings resources through LR, with the
 * category string as the resource key.
 */
using System;

namespace Ralvatix.ObjectModel.ScheduleService.Resources {
	
	/// <summary>
	/// LCategoryAttribute.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LCategoryAttribute : System.ComponentModel.CategoryAttribute {
		
		public LCategoryAttribute(string category) : base(category) {
			
		}
		
		/// <summary>
		/// A missing key gives null, and the base attribute then shows the category name unchanged.
		/// </summary>
		protected override string GetLocalizedString(string name) {
			return LR.GetString(name);
		}
	}
}
