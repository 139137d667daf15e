/*
 * Turns a drag or clipboard payload into a mnemoscheme report data source. CreateDataSources and
 * IsValidDataSourceTarget both call the same lookup, so they agree on whether a target is usable.
 * The lookup unpacks the payload into a list and requires the context to adjust to an
 * ObjectTreeNode. It then picks the first mnemoscheme presentation whose preferred path type is
 * supported.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Binding;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	internal class MnemoschemeDataSourceFactory : ReportDataSourceFactory
	{
		public override ReportDataSource[] CreateDataSources(object dataSourceTarget, object context)
		{
			IMnemoSchemePresentation mnemoschemePresentation = GetMnemoschemePresentation(dataSourceTarget, context);
			if (mnemoschemePresentation != null)
			{
				// The locator is built with the same preferred path type that the lookup has just
				// confirmed as supported.
				PresentationLocator mnemoschemeLocator = PresentationLocator.Create((IPresentation)mnemoschemePresentation, context, PresentationLocator.GetPreferredPathType(mnemoschemePresentation, context));
				return new ReportDataSource[]{new MnemoschemeDataSource(((INamed)mnemoschemePresentation).Name) {MnemoschemeLocator = mnemoschemeLocator}};
			}
			// No usable presentation gives an empty array, not null.
			return new ReportDataSource[0];
		}

		protected override bool IsValidDataSourceTarget(object dataSourceTarget, object context)
		{
			return (GetMnemoschemePresentation(dataSourceTarget, context) != null);
		}

		private static IMnemoSchemePresentation GetMnemoschemePresentation(object dataSourceTarget, object context)
		{
			// A ready collection is used as is. Otherwise a Windows Forms IDataObject is unpacked,
			// and any other target leaves the list null.
			System.Collections.IList dataObjects = dataSourceTarget as ClipboardBoundObjectCollection;
			if (dataObjects == null)
			{
				IDataObject data = dataSourceTarget as IDataObject;
				if (data != null)
				{
					dataObjects = ClipboardBoundObjectFactory.Unpack(data);
				}
			}
			if (dataObjects != null)
			{
				ObjectTreeNode validContext = (ObjectTreeNode)(PresentationLocator.AdjustContext(PresentationLocator.ValidContextTypeForThisType, context));
				// A null adjusted context stops the search even when the payload holds
				// presentations.
				if (validContext != null)
				{
					// Only the first match counts, so further dragged presentations are ignored.
					foreach (object draggedObject in dataObjects)
					{
						IMnemoSchemePresentation presentation = draggedObject as IMnemoSchemePresentation;
						if (presentation != null
							&& PresentationLocator.IsPathTypeSupported(presentation, context, PresentationLocator.GetPreferredPathType(presentation, context)))
						{
							return presentation;
						}
					}
				}
			}
			return null;
		}
	}
}
