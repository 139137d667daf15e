/*
 * Runs a license check when a project opens, and again whenever an item is added to it, but only
 * if the host marks the registration as protected; Subscribe must be called first to hook the open
 * and close events.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using LicenseManager = Ralvatix.Tools.Security.LicenseManager;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// 证书检查工具
	/// </summary>
	internal class LicenseChecker
	{
		private LicenseChecker()
		{
		}

		public static void Subscribe()
		{
			Project.Opened += OnProjectOpened;
			Project.Closed += OnProjectClosed;
		}

		private static void OnProjectOpened( object sender, EventArgs e )
		{
			RegistrationInformation registrationInformation = ApplicationHost.Instance.RegistrationInformation;
			// Returning before the subscription below means item additions in an unprotected
			// project are never checked.
			if ( !registrationInformation.IsProtect )
			{
				return;
			}

			LicenseManager.CheckLicense();

			Project project = (Project)sender;
			project.ProjectItemsChanged += OnProjectItemsChanged;
		}

		private static void OnProjectClosed( object sender, EventArgs e )
		{
			Project project = (Project)sender;
			// If the project opened unprotected, this removal is a harmless no-op.
			project.ProjectItemsChanged -= OnProjectItemsChanged;
		}

		private static void OnProjectItemsChanged( object sender, CollectionChangeEventArgs e )
		{
			// Only additions trigger a check; removals and refreshes do not.
			if ( e.Action == CollectionChangeAction.Add )
			{
				LicenseManager.CheckLicense();
			}
		}
	}
}
