using System;

namespace Ralvatix.SCADA.WebControl.Site.App_GlobalResources {
	/// <summary>
	/// Атрибут для указания локализованного имени категории.
	/// </summary>
	[global::System.Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : System.ComponentModel.CategoryAttribute {
		public LCategoryAttribute(string category)
			: base(category) {
		}

		/// <summary>
		/// The category text given to the constructor is used as a resource key. CategoryAttribute
		/// falls back to that key when the lookup returns null.
		/// </summary>
		protected override string GetLocalizedString(string name) {
			return LR.GetString(name);
		}
	}

	/// <summary>
	/// Атрибут для указания локализованного описания.
	/// </summary>
	[global::System.Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : System.ComponentModel.DescriptionAttribute {
		private bool m_localized;

		public LDescriptionAttribute(string description)
			: base(description) {
		}

		/// <summary>
		/// Localizes on first read and replaces the stored key with the looked-up text. The flag
		/// prevents looking the result up again as a key.
		/// </summary>
		public override string Description {
			get {
				if (!m_localized) {
					// A key that is not found keeps the given text.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}

				return base.Description;
			}
		}
	}

	/// <summary>
	/// Атрибут для указания локализованного отображаемого имени.
	/// </summary>
	[global::System.Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute {
		private bool m_localized;

		public LDisplayNameAttribute(string displayName)
			: base(displayName) {
		}

		/// <summary>
		/// Same one-time replacement of the key by its localized display name. A key that is not
		/// found keeps the given text.
		/// </summary>
		public override string DisplayName {
			get {
				if (!m_localized) {
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}

				return DisplayNameValue;
			}
		}
	}
}
