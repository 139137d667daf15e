/*
 * A collection of remote project elements keyed by name, in the add/remove/clear map form, so
 * configuration can add, remove and clear entries.
 */
using System.Configuration;

using Ralvatix.Tools.HostFramework;


namespace Ralvatix.SCADA.WebControl.Process.Settings
{
	/*****************************************************************************/
	/* class RemoteProjectConfigurationElementCollection                         */
	/*****************************************************************************/
	[ConfigurationCollection(typeof(RemoteProjectConfigurationElement),
		CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
	internal sealed class RemoteProjectConfigurationElementCollection :
		TypedConfigurationElementCollection<RemoteProjectConfigurationElement>
	{
		#region Properties

		/// <summary>
		/// Reports the same collection type that the attribute on the class declares.
		/// </summary>
		public override ConfigurationElementCollectionType CollectionType
		{
			get
			{
				return ConfigurationElementCollectionType.AddRemoveClearMap;
			}
		}

        #endregion

        #region Methods

        /// <summary>
        /// The key is the element's Name; the cast throws InvalidCastException for any other
        /// element type.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
		{
			return ((RemoteProjectConfigurationElement)element).Name;
		}
		#endregion
	}
}
