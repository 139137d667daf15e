using System;
using System.ComponentModel;

namespace Ralvatix.Clients.OPCHDAClient.Resources
{
	/// <summary>
	/// Provides a description for a property or event.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
        #region private Fields
        /// <summary>
        /// Set after the first lookup, so the stored key is translated only once.
        /// </summary>
        private bool m_localized; 
        #endregion

        public LDescriptionAttribute(string description) : base(description)
		{
		}

		/// <summary>
		/// Gets the description stored in this attribute.
		/// </summary>
		/// <value></value>
		/// 
		/// <returns>
		/// The description stored in this attribute.
		/// </returns>
		/// 
		/// <PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1"/><IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1"/></PermissionSet>
		public override string Description 
		{ 
			get 
			{ 
				// The key is replaced by its translated text in place; if this ran again, the
				// translated text would be looked up as a key.
				if (!this.m_localized)
				{
					// A missing key keeps the given text.
					base.DescriptionValue = LR.GetString(base.DescriptionValue) ?? base.DescriptionValue;
					this.m_localized = true;
				}

				return base.Description; 
			} 
		}
    }
}
