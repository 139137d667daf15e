/*
 * Display-name attribute, usable on classes too, that treats its text as a Strings resource key
 * and swaps in the localized name on first read.
 */
using System;

namespace Ralvatix.ObjectModel.ScheduleService.Resources {
	
	/// <summary>
	/// LDisplayNameAttribute. 
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute {
		
		/// <summary>
		/// Set after the first lookup, so the resource is read at most once per attribute instance.
		/// </summary>
		bool m_localized;
		
		public LDisplayNameAttribute(string displayName) : base(displayName) {
			
		}
		
		public override string DisplayName {
			get {
				if (!m_localized) {
					// A missing key yields null, which keeps the original text as the display
					// name.
					base.DisplayNameValue = LR.GetString(base.DisplayNameValue) ?? base.DisplayNameValue;
					m_localized = true;
				}
				return base.DisplayNameValue;
			}
		}
	}
}
