/*
 * View controller for the CSV exporter tree node: it gives the node its own small icon, turns off
 * the make-library command and lets history sources be moved onto it by drag and drop.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
	internal class CsvExporterViewController : TaggedObjectViewController
	{
		private int m_smallIconIndex;

		public override int SmallIconIndex
		{
			get
			{
				return m_smallIconIndex;
			}
		}

		protected override void InitializePrototype()
		{
			base.InitializePrototype();

			// This runs after the base initialization, so the icon registered here replaces any
			// default the base set; the field keeps the same index for SmallIconIndex.
			m_smallIconIndex = DefaultSmallIconIndex =
				RegisterSmallIcon(LR.GetIcon("ExporterCsv.ico"));
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb.Id.Equals(TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId))
				return false;

			return base.IsVerbEnabledImpl(verb);
		}

		protected override System.Windows.Forms.DragDropEffects GetAllowedDragDropEffects(object modelItem)
		{
			DragDropEffects result = base.GetAllowedDragDropEffects(modelItem);

			// Move is added to whatever the base allows, and only for HistorySource items; every
			// other item gets the base effects unchanged.
			if (modelItem is HistorySource)
				result |= DragDropEffects.Move;

			return result;
		}
	}
}
