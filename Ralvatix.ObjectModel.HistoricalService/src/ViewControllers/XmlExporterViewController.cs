/*
 * View controller for XML exporter nodes in the object tree. It registers an icon for these nodes,
 * lets HistorySource items be moved onto the node by drag and drop, and turns off the make-library
 * verb it inherits from tagged-object controllers.
 */
using System;
using System.Drawing.Text;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.InterfaceProvider;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Export;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using WF = System.Windows.Forms;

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
			// The icon is registered once during prototype setup. The returned index is stored
			// both as the default and in the field that SmallIconIndex returns.
			m_smallIconIndex = DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("ExporterXml.ico"));
		}

		protected override WF::DragDropEffects GetAllowedDragDropEffects(object modelItem)
		{
			WF::DragDropEffects allowedEffect = base.GetAllowedDragDropEffects (modelItem);
			if (modelItem is HistorySource)
			{
				// Move is added on top of whatever effects the base controller already allows.
				allowedEffect |= WF::DragDropEffects.Move;
			}
			return allowedEffect;
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb.Id.Equals(TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId))
			{
				// An exporter cannot be turned into a library item, so this verb is always
				// disabled here and every other verb is left to the base controller.
				return false;
			}
			return base.IsVerbEnabledImpl (verb);
		}
	}
}
