using System;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// The alarm manager of a project item in the project tree. The manager is a service of its
	/// item, so it can be neither deleted nor copied.
	/// </summary>
	internal class AlarmManagerViewController : ViewController
	{
		public AlarmManager AlarmManager
		{
			get{ return (AlarmManager)ModelItem; }
		}

		public override string Name
		{
			set{}
			get{ return Strings.AlarmManager; }
		}

		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			if ( verb == null )
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			if (verb.Id == ViewController.CopyToBufferVerbId || verb.Id == ViewController.DeleteVerbId)
				return false;
			return base.IsVerbEnabledImpl (verb);
		}

		protected override void InitializePrototype()
		{
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon("EventsWindow.ico") );
		}
    }
}
