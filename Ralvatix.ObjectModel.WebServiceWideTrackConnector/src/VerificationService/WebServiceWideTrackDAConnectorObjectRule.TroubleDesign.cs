/*
 * Checks that a DA connector is bound to a web service that can be found, and defines the trouble
 * raised for a tag that has no WideTrack tag. Check looks up the connector's WebServiceId in up to
 * three steps. An empty id, or a connector that cannot supply an IWebSvcManager service, adds a
 * "not set" trouble that names the connector. An id that the manager's Services lookup returns
 * null for adds a "not found" trouble that names the web service. Each connector trouble is a
 * WebServiceWideTrackDANotFoundTrouble bound to the connector, so its fix opens web-service
 * selection.
 */
using System;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.VerificationService
{
	/// <summary>
	/// Raised by WebServiceWideTrackDATagRule, which passes the tag descriptor's Owner as the
	/// trouble owner; IsHasFix returns true, so a fix is always offered.
	/// </summary>
	internal sealed class WebServiceWideTrackDATagNotFoundTrouble : ProjectItemBoundObjectTrouble
	{
		public WebServiceWideTrackDATagNotFoundTrouble( String name, String description, IProjectItemBoundObject troubleOwner )
			: base( name, description, troubleOwner )
		{
		}

		public WebServiceWideTrackDATagNotFoundTrouble( String name, String description, String details, IProjectItemBoundObject troubleOwner )
			: base( name, description, details, troubleOwner )
		{
		}

		public override Boolean IsHasFix
		{
			get
			{
				return true;
			}
		}

		public override void Fix()
		{
			// Climbs one level past the trouble owner, to its Owner, and runs EDIT_TAGS_VERB_ID on
			// that object's view controller; the controller is disposed as soon as DoVerb returns.
			using( ViewController controller = ViewController.GetViewController( TroubleOwner.Owner ) )
				controller.DoVerb( WebServiceWideTrackDAGroupViewController.EDIT_TAGS_VERB_ID );
		}
	}

	internal sealed class WebServiceWideTrackDAConnectorObjectRule : Rule
	{
		/// <summary>
		/// Производит проверку выбора веб-сервиса коннектора.
		/// </summary>
		/// <param name="target">Объект проверяемый на разрешение.</param>
		/// <param name="group">Дерево проблем времени проекта.</param>
		protected override void Check( Object target, TroubleGroup group )
		{
			var connector = (WebServiceWideTrackDAConnectorObject)target;
			// A null target adds no trouble.
			if( connector == null )
				return;

			Guid webServiceId = connector.WebServiceId;
			// The three branches exclude each other, so one check adds at most one trouble; the
			// description text is the same shared not-found string in every case.
			if( webServiceId == Guid.Empty )
				group.Troubles.Add( new WebServiceWideTrackDANotFoundTrouble( String.Format( Strings.Trouble_WebServiceWideTrackNotSet, connector.FullName ),
			                                                              Strings.Trouble_WebServiceWideTrackNotFound_Desc, connector ) );
			else
			{
				var webSvcManager = (WebServicesInterfaces.IWebSvcManager)connector.GetService( typeof( WebServicesInterfaces.IWebSvcManager ) );
				// A missing manager gets the same "not set" message as an empty id, worded with
				// the connector's FullName.
				if( webSvcManager == null )
					group.Troubles.Add( new WebServiceWideTrackDANotFoundTrouble( String.Format( Strings.Trouble_WebServiceWideTrackNotSet, connector.FullName ),
			                                                              Strings.Trouble_WebServiceWideTrackNotFound_Desc, connector ) );
				else
				{
					// Reached only with a non-empty id and a manager; this message is formatted
					// with WebServiceName instead of the connector name.
					if( webSvcManager.Services[ webServiceId ] == null )
						group.Troubles.Add( new WebServiceWideTrackDANotFoundTrouble( String.Format( Strings.Trouble_WebServiceWideTrackNotFound, connector.WebServiceName ),
			                                                              Strings.Trouble_WebServiceWideTrackNotFound_Desc, connector ) );
				}
			}
		}
	}
}
