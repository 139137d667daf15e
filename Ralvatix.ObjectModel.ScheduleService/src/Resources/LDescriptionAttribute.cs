/*
 * Description attribute that treats its text as a Strings resource key and swaps in the localized
 * text on first read.
 */
using System;

namespace Ralvatix.ObjectModel.ScheduleService.Resources {
	
	/// <summary>
	/// LDescriptionAttribute.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LDescriptionAttribute : System.ComponentModel.DescriptionAttribute {
		
		/// <summary>
		/// Set after the first lookup, so the resource is read at most once per attribute instance.
		/// </summary>
		bool m_localized;
		
		public LDescriptionAttribute(string description) : base(description) {
			
		}
		
		public override string Description {
			get {
				if (!m_localized) {
					// A missing key yields null, which keeps the original text as the description.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}
}
