/*
 * Shows a severity from the severity dictionary as a read-only tree item. The model item is cast
 * to IEventSeverity to get the tree name, and renaming from the tree is ignored. Copy and delete
 * are refused, while other verbs follow the base controller.
 */
using System;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// A severity of the severity dictionary in the project tree; read only, like the event types.
	/// </summary>
	internal class EventSeverityController : ViewController
	{
		public IEventSeverity Severity
		{
			// The cast throws InvalidCastException when the bound model item is not an
			// IEventSeverity.
			get{ return (IEventSeverity)ModelItem; }
		}

		public override string Name
		{
			set{}
			get{ return Severity.Name; }
		}

        protected override bool IsModelItemReadOnly
        {
            get { return true; }
        }

		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			// A null verb throws before any Id comparison.
			if ( verb == null )
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			if (verb.Id == ViewController.CopyToBufferVerbId || verb.Id == ViewController.DeleteVerbId)
				return false;
			return base.IsVerbEnabledImpl (verb);
		}

		protected override void InitializePrototype()
		{
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon("SeverityDict.ico") );
		}
    }
}
