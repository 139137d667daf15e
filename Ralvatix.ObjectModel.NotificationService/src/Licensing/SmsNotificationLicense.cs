/*
 * Enforces and reports the SMS notification license by scanning the current project for stored
 * objects that carry an SMS notification. Check returns early when the license is enabled or no
 * project is loaded. Otherwise it throws at the first project item that uses SMS, and calls the
 * base check if none does. GetLicensedParamsInfo runs the same scan to report used or not used.
 * LicenseInformation turns a positive numeric license value into the YesSmall text that IsEnabled
 * compares against.
 */
using System;
using System.Globalization;
using System.Linq;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSms;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.NotificationService.Licensing
{
	internal sealed class SmsNotificationLicense : LicenseBase
	{
		#region Constants

		private const string COMPONENT_NAME = "Notifications.Sms";
		private const int MAXIMUM_IN_DEMO = 1;

		#endregion

		#region LicenceBase Members

		public override string ComponentName
		{
			get { return COMPONENT_NAME; }
		}

		public override string Description
		{
			get { return Strings.SMSNotificationLicenseDescription; }
		}

		public override bool IsPublic
		{
			get { return true; }
		}

		public override string MaximumInDemo
		{
			get { return MAXIMUM_IN_DEMO.ToString(CultureInfo.CurrentCulture); }
		}

		protected override void Check()
		{
			if (IsEnabled)
			{
				return;
			}

			Project project = Project.Instance;
			if (project == null)
			{
				return;
			}

			project.ProjectItems.ForEach(delegate(IProjectItem projectItem)
												{
													if (CheckIfIsUsed(projectItem))
													{
														// Throwing inside the delegate stops the scan at the
														// first item that uses SMS, so base.Check is never
														// reached in that case.
														throw new LicenseException(Strings.LicenseDisabled);
													}
												});

			base.Check();
		}

		protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
		{
			return Strings.LicenseDisabled;
		}

		public override string GetLicensedParamsInfo()
		{
			Project project = Project.Instance;
			if (project != null)
			{
				foreach (IProjectItem projectItem in project.ProjectItems)
				{
					if (CheckIfIsUsed(projectItem))
					{
						return Strings.Used;
					}
				}
			}

			return Strings.NotUsed;
		}

		public override string LicenseInformation
		{
			get
			{
				var licenseInfo = base.LicenseInformation;

				int value;
				// Text that does not parse, and values of zero or less, are returned unchanged;
				// for example "3" becomes YesSmall while "0" stays "0".
				if (!int.TryParse(licenseInfo, out value) || value <= 0)
				{
					return licenseInfo;
				}

				return Strings.YesSmall;
			}
		}

		#endregion

		#region Methods

		private static bool IsEnabled
		{
			// A fresh instance is built only to read LicenseInformation, so enabled means the base
			// license value parsed as a positive integer.
			get { return String.Equals(Strings.YesSmall, new SmsNotificationLicense().LicenseInformation); }
		}

		private static bool CheckIfIsUsed(IProjectItem projectItem)
		{
			// Only Normal items are scanned. A tree counts as using SMS when any of its tagged
			// nodes has a non-null stored object with at least one INotificationSms notification.
			if (projectItem.ProjectItemType == ProjectItemType.Normal)
			{
				return projectItem.ListObjectTrees.
					OfType<TaggedObjectPrimaryTree>().
					Any(
						tree => tree.NodeMap.Values.
							OfType<ITaggedObjectTreeNode>().Where(node => node.StoredObject != null).
							Any(node => node.StoredObject.Notifications.OfType<INotificationSms>().Any()));
			}
			return false;
		}

		#endregion
	}
}
