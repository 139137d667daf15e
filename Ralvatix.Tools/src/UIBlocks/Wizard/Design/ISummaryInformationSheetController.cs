/*
 * Contract for a wizard summary sheet controller that reacts to data sheet changes and copies or
 * sends summary text.
 */
using System;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.Tools.UIBlocks.Wizard.Design
{
	public interface ISummaryInformationSheetController : ISheetController, INotifySheetChanged, IDisposable
	{
		void OnDataSheetChanged();
		void CopyToClipboard(string summary);
		void SendTechnicalInformation(string summary);
	}
}
