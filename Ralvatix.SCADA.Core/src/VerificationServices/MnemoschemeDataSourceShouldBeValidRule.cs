/*
 * Verification rule that reports a mnemoscheme data source whose target can no longer be resolved.
 * It labels the source with the context's full name, a dot and the source name, or with just the
 * source name when the context is not INamed. Resolution is checked in two stages: first the base
 * locator must find an ITaggedObjectTreeNode, then the full locator must find a
 * MnemoSchemePresentation. Each failing stage adds one DataSourceTrouble that carries its own
 * title and hint path.
 */
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
	internal class MnemoschemeDataSourceShouldBeValidRule : Rule
	{
		protected override void Check(object target, TroubleGroup group)
		{
			// A direct cast, so a target of another type throws.
			MnemoschemeDataSource dataSource = (MnemoschemeDataSource)target;
			object locatorOwner = dataSource.Owner.ExternalServices;
			object context = dataSource.Owner.GetService(typeof(IObjectProvider));

			System.Text.StringBuilder dataSourceName = new System.Text.StringBuilder();

			INamed namedContext = context as INamed;

			// For example, context FullName "Plant.Area" and source "Main" give "Plant.Area.Main".
			if (namedContext != null)
			{
				dataSourceName.Append(namedContext.FullName);
				dataSourceName.Append(".");
			}

			dataSourceName.Append(dataSource.Name);

			// The short-circuit keeps a null locator from being dereferenced before BaseLocator is
			// read.
			if (dataSource.MnemoschemeLocator == null || (dataSource.MnemoschemeLocator.BaseLocator.Find(context) as ITaggedObjectTreeNode) == null)
			{
				// A data source without a locator is reported here, using the fallback text.
				string hintPath = dataSource.MnemoschemeLocator != null ? dataSource.MnemoschemeLocator.BaseLocator.SavedHintPath : Strings.DataSourceTroubleDetailsNullReference;
				// The trouble quotes the base locator's hint path, while the second branch quotes
				// the full locator's.
				string message = StringUtilities.Format(Strings.DataSourceTroubleDetails, dataSourceName.ToString(), hintPath);

				group.Troubles.Add(Trouble.Factory.Create(
					"DataSourceTrouble",
					StringUtilities.Format(Strings.TaggedObjectNotFound, hintPath),
					StringUtilities.Format(Strings.TaggedObjectNotFoundDescription, dataSource.Name),
					message,
					locatorOwner,
					dataSource));
			}
			else
			{
				// This point is reached only when the base node exists, so a failure here means
				// the full path does not lead to a MnemoSchemePresentation.
				MnemoSchemePresentation presentation = dataSource.MnemoschemeLocator.Find(context) as MnemoSchemePresentation;
				if (presentation == null)
				{
					string message = StringUtilities.Format(Strings.DataSourceTroubleDetails, dataSourceName.ToString(),
						dataSource.MnemoschemeLocator != null ? dataSource.MnemoschemeLocator.SavedHintPath : Strings.DataSourceTroubleDetailsNullReference);

					group.Troubles.Add(Trouble.Factory.Create(
						"DataSourceTrouble",
						StringUtilities.Format(Strings.MnemoschemeNotFound1, dataSource.MnemoschemeLocator.SavedHintPath),
						StringUtilities.Format(Strings.MnemoschemeNotFoundDescription, dataSource.Name),
						message,
						locatorOwner,
						dataSource));
				}
			}

		}
	}
}
