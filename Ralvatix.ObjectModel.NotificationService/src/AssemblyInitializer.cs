/*
 * Wires the notification package into the host tools when the host calls Initialize on this
 * [Initializer] class. Initialize first makes sure the notification log exists, then runs a fixed
 * series of static registration steps. Those steps register the project-item service types,
 * view-controller prototypes, tree-node builder, verification rules, helper implementations and
 * license. Each step only hands instances or types to static registries. The registered classes,
 * such as NotificationManager and the view controllers, are looked up later through those
 * registries.
 */
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationService.Trees.Design;
using Ralvatix.ObjectModel.NotificationService.VerificationServices;
using Ralvatix.ObjectModel.NotificationService.ViewControllers;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService
{
	/// <summary>
	/// Initializar for NotificationService package.
	/// </summary>
	[Initializer]
	internal sealed class AssemblyInitializer : IInitializable
	{
		/// <summary>
		/// Registers the notification services in the different object model tools. 
		/// </summary>
		public void Initialize()
		{
			// The log is ensured before any registration step runs.
			NotificationServiceLog.EnsureCreated();

			// Steps run in the order written; RegisterWizards is among them.
			RegisterLocalProjectItemServices();
			RegisterViewControllers();
			RegisterTreeNodeActions();
			RegisterWizards();
			RegisterVerificationRules();
			InitializaeHelpers();
			RegisterLicenses();
		}

		private static void RegisterLocalProjectItemServices()
		{
			// Each service type is keyed by its class's static Id Guid, for example the fixed
			// NotificationManager.Id, so lookups by that Guid resolve to the type given here.
			LocalProjectItem.AddCustomServiceType(NotificationManager.Id, typeof(NotificationManager), ProjectItemTypes.Normal);
			LocalProjectItem.AddCustomServiceType(SMSNotificationService.Id, typeof(SMSNotificationService), ProjectItemTypes.Normal);
			LocalProjectItem.AddCustomServiceType(EmailNotificationService.Id, typeof(EmailNotificationService), ProjectItemTypes.Normal);
		}

		private static void RegisterTreeNodeActions()
		{
			// The builder adds or removes the notification manager's node under each project
			// item's root in the project tree.
			ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(new
				ProjectItemTreeControlNotificationManagerNodeBuilder());
		}

		private static void RegisterViewControllers()
		{
			// Prototypes are keyed mostly by interface, but the two notification message types are
			// keyed by their concrete classes.
			ViewController.RegisterPrototype(typeof(INotificationManager), new NotificationManagerViewController());
			ViewController.RegisterPrototype(typeof(ISmsNotificationSettings), new SMSNotificationSettingsViewController());
			ViewController.RegisterPrototype(typeof(IGsmDevice), new GSMDeviceViewController());
			ViewController.RegisterPrototype(typeof(IEmailNotificationSettings), new EmailNotificationSettingsViewController());
			ViewController.RegisterPrototype(typeof(ISMTPServerSettings), new SmtpServerSettingsViewController());
			ViewController.RegisterPrototype(typeof(Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS), new NotificationSMSViewController());
			ViewController.RegisterPrototype(typeof(Ralvatix.ObjectModel.NotificationManaging.NotificationEmail.NotificationEmail), new NotificationEmailViewController());
		}

		private static void RegisterWizards()
		{

		}

		private static void RegisterVerificationRules()
		{
			// Verification support for NotificationManager is registered before its rules.
			VerificationManager.RegisterVerificationSupport(typeof(NotificationManager),
															new NotificationManagerVerificationSupport());

			// NotificationManager receives two rules, one for SMS and one for email, alongside
			// per-message rules for each notification type.
			VerificationManager.RegisterRule(typeof(NotificationManager), new SMSNotificationServiceRule());
            VerificationManager.RegisterRule(typeof(Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS), new NotificationSmsPropertiesValidRule());
            VerificationManager.RegisterRule(typeof(NotificationManager), new EmailNotificationServiceRule());
            VerificationManager.RegisterRule(typeof(Ralvatix.ObjectModel.NotificationManaging.NotificationEmail.NotificationEmail), new NotificationEmailPropertiesValidRule());
		}

		private static void InitializaeHelpers()
		{
			// The static helper facades receive their implementation instances here.
			SmsNotificationHelper.Initialize(new SMSNotificationHelperImpl());
            EmailNotificationHelper.Initialize(new EmailNotificationHelperImpl());
		}

		private static void RegisterLicenses()
		{
			// Only the SMS notification license is registered.
			LicenseManager.RegisterLicense(new Licensing.SmsNotificationLicense());
		}
	}
}
