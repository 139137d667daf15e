using System.Text;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.DataSources.VerificationServices
{
	/// <summary>
	/// Provides the verification of the complex data source for existing references on the AttributeDescriptorLocator.
	/// </summary>
	class ComplexDataSourceShouldBeValidRule : Rule
	{
		/// <summary>
		/// Performs the check of the specified object.
		/// </summary>
		/// <param name="target">The target object that may contain a broken rule.</param>
		/// <param name="group">A group that should be filled by Troubles.</param>
		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			// The cast throws for any target that is not a ComplexDataSource, so the rule must
			// only be registered for that type.
			var ds = (ComplexDataSource)target;
			var objectProvider             = ds.Owner.GetService(typeof(IObjectProvider));

			foreach(var column in ds.Columns)
				foreach(var locator in column.Locators)
					if(locator != null && locator.Find(objectProvider) == null)
					{
						var owner = new StringBuilder();
						// The provider's full name is prefixed only when it is named, giving
						// "Provider.Source"; otherwise the source name stands alone.
						var np = objectProvider as INamed;
						if(np != null)
						{
							owner.Append(np.FullName);
							owner.Append(".");
						}

						owner.Append(ds.Name);

						var details = StringUtilities.Format(DataSources.Resources.Strings.TroubleComplexTableInvalidReferenceDetails, owner.ToString(), locator.SavedHintPath);
						group.Troubles.Add(new ComplexTableDataSourceInvalidReferenceTrouble(ds, column, locator, details));
					}
		}
	}
}
