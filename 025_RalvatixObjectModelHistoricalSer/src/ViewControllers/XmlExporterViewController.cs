using System;
using System.Drawing.Text;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Expressions;
using Ralvatix.Tools.ChangingEntities;
using Ralvatix.Tools.EventBindings;
using Ralvatix.Tools.WMIServices;
using Ralvatix.Tools.CommonDialogs;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.SelectionProviders;
using Ralvatix.Tools.Verbs;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Utilities.Strings;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.DataSourcesSettings;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Export;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using WF = System.Windows.Forms;
using CPR = Ralvatix.ObjectModel.ClipboardServices.Formats;
using CDI = Ralvatix.Tools.UIBlocks.ControlDrawItems;
using MER = Ralvatix.Tools.Synchronization.MethodEntranceRegistrar;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
	internal class XmlExporterViewController : TaggedObjectViewController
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
			base.InitializePrototype ();
			// The same icon index becomes the default and the value SmallIconIndex returns for
			// every instance.
			m_smallIconIndex = DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon(GC.ResourceTree.Icons.ExporterXml));
		}

		protected override WF::DragDropEffects GetAllowedDragDropEffects(object modelItem)
		{
			WF::DragDropEffects allowedEffect = base.GetAllowedDragDropEffects (modelItem);
			// Only history sources gain Move on top of the base effects, so they can be dragged
			// onto or within an exporter.
			if (modelItem is HistorySource)
			{
				allowedEffect |= WF::DragDropEffects.Move;
			}
			return allowedEffect;
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Exporters cannot be turned into library items, whatever the base controller allows.
			if (verb.Id.Equals(TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId))
			{
				return false;
			}
			return base.IsVerbEnabledImpl (verb);
		}
	}
}
