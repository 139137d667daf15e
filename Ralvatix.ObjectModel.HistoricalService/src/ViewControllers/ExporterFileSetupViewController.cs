/*
 * View controller for an exporter file setup node that keeps the tag descriptor behaviour but
 * never enables the delete command.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
	internal class ExporterFileSetupViewController : TagDescriptorViewController
	{
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// A null verb skips this check and is left to the base.
			if (verb != null)
				if (verb.Id.Equals(ViewController.DeleteVerbId))
					return false;

			return base.IsVerbEnabledImpl(verb);
		}
	}
}
