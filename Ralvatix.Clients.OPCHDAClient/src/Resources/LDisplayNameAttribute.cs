using System;
using System.ComponentModel;

namespace Ralvatix.Clients.OPCHDAClient.Resources
{
	/// <summary>
	/// Specifies the name to display in a visual designer for a property or event. This class cannot be inherited.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
        #region private Fields
        private bool m_localized;
        #endregion

        /// <summary>
        /// The display name passed in is a resource key and is translated on first read.
        /// </summary>
        public LDisplayNameAttribute(string displayName) : base(displayName)
		{
		}

		/// <summary>
		/// Gets the display name for a property, event, or public void method that takes no arguments stored in this attribute.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The display name.
		/// </returns>
		/// <PermissionSet>
		/// 	<IPermission class="System.Security.Permissions.ReflectionPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true"/>
		/// </PermissionSet>
		public override string DisplayName
		{
			get
			{
				// The translated text overwrites the key, so the flag keeps it from being looked
				// up a second time.
				if (!this.m_localized)
				{
					base.DisplayNameValue = LR.GetString(base.DisplayNameValue) ?? base.DisplayNameValue;
					this.m_localized = true;
				}

				return base.DisplayNameValue;
			}
		}
	}
}
