using System;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources
{
	#region LCategoryAttribute class

	/// <summary>
	/// <b>[Da prikazivanje kategorije property polja, uzima vrijednost za kategoriju iz resource]</b>
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	[Serializable]
	internal sealed class LCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		#region Ctor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="category">Category name</param>
		public LCategoryAttribute(string category)
			: base(category)
		{
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Method overriden to return a localized string definning the category name.
		/// </summary>
		/// <param name="name">Name identifying the localized string into the specified resource.</param>
		/// <returns>The localized string.</returns>
		protected override string GetLocalizedString(string name)
		{
			// The base CategoryAttribute calls this once and caches the result; a null return
			// makes it fall back to the key itself.
			return LR.GetString(name);
		}
		#endregion
	}
	#endregion
}
