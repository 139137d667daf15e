/*
 * Checks that an HDA connector is bound to a web service that can be found, and defines the
 * trouble it raises. The logic mirrors the DA connector rule step by step. An empty WebServiceId,
 * or a connector without an IWebSvcManager service, adds a "not set" trouble naming the connector.
 * An id that Services resolves to null adds a "not found" trouble naming the web service. Every
 * trouble is bound to the connector, and its fix runs the HDA connector view controller's
 * web-service selection verb.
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
	/// IsHasFix returns true, so the verification UI always offers Fix for this trouble.
	/// </summary>
	internal sealed class WebServiceWideTrackHDANotFoundTrouble : ProjectItemBoundObjectTrouble
	{
		public WebServiceWideTrackHDANotFoundTrouble( String name, String description, IProjectItemBoundObject troubleOwner )
			: base( name, description, troubleOwner )
		{
		}

		public WebServiceWideTrackHDANotFoundTrouble( String name, String description, String details, IProjectItemBoundObject troubleOwner )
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
			// TroubleOwner is the connector itself here, with no Owner hop, and the view
			// controller is disposed after the verb runs.
			using( ViewController controller = ViewController.GetViewController( TroubleOwner ) )
				controller.DoVerb( WebServiceWideTrackHDAConnectorViewController.WEB_SERVICE_SELECTION_VERB_ID );
		}
	}

	internal sealed class WebServiceWideTrackHDAConnectorObjectRule : Rule
	{
		/// <summary>
		/// Производит проверку выбора веб-сервиса коннектора.
		/// </summary>
		/// <param name="target">Объект проверяемый на разрешение.</param>
		/// <param name="group">Дерево проблем времени проекта.</param>
		protected override void Check( Object target, TroubleGroup group )
		{
			var connector = (WebServiceWideTrackHDAConnectorObject)target;
			// A null target adds no trouble.
			if( connector == null )
				return;

			Guid webServiceId = connector.WebServiceId;
			// At most one trouble is added per check, because the empty-id, missing-manager and
			// unknown-id branches exclude each other.
			if( webServiceId == Guid.Empty )
				group.Troubles.Add( new WebServiceWideTrackHDANotFoundTrouble( String.Format( Strings.Trouble_WebServiceWideTrackNotSet, connector.FullName ),
			                                                              Strings.Trouble_WebServiceWideTrackNotFound_Desc, connector ) );
			else
			{
				var webSvcManager = (WebServicesInterfaces.IWebSvcManager)connector.GetService( typeof( WebServicesInterfaces.IWebSvcManager ) );
				if( webSvcManager == null )
					group.Troubles.Add( new WebServiceWideTrackHDANotFoundTrouble( String.Format( Strings.Trouble_WebServiceWideTrackNotSet, connector.FullName ),
			                                                              Strings.Trouble_WebServiceWideTrackNotFound_Desc, connector ) );
				else
				{
					// Only reached when the id is set and the manager exists; the message uses
					// WebServiceName rather than FullName.
					if( webSvcManager.Services[ webServiceId ] == null )
						group.Troubles.Add( new WebServiceWideTrackHDANotFoundTrouble( String.Format( Strings.Trouble_WebServiceWideTrackNotFound, connector.WebServiceName ),
			                                                              Strings.Trouble_WebServiceWideTrackNotFound_Desc, connector ) );
				}
			}
		}
	}
}
