/*
 * A serializable, project-bound service that holds two collections: named email notification
 * settings and SMTP server settings. It creates an EmailNotificationRuntime when its project item
 * is Starting and disposes it on Stopping, and hands out that runtime through GetService. It adds
 * itself to the owner's notification manager when bound and removes itself before rebinding. Dirty
 * state covers both collections, and cloning copies every item into new collections that point
 * back at the clone.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Resources;
using System.Linq;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Email
{	
	/// <summary>
	/// Each collection keeps a back-reference through ExternalServices, which must point to the
	/// owning instance. The constructors, deserialization and Clone all set it.
	/// </summary>
	[Serializable]
	public sealed class EmailNotificationService : ProjectItemBoundObject, IEmailNotificationService
	{
		public static readonly Guid Id = new Guid("7BEC2349-B1B2-404e-9BB4-1873D30BA010");

		/// <summary>
		/// Null except between the Starting and Stopping design-mode transitions.
		/// </summary>
		private IEmailNotificationRuntime _emailNotificationRuntime;

		#region ctors
		public EmailNotificationService()
		{
			Settings = new EmailNotificationSettingsCollection {ExternalServices = this};
			SMTPServers = new SMTPServerSettingsCollection { ExternalServices = this };
		}

		/// <summary>
		/// ExternalServices is set again after reading each collection, so they point to this new
		/// instance.
		/// </summary>
		public EmailNotificationService(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Settings = info.GetValue<EmailNotificationSettingsCollection>(nameof(Settings));
			Settings.ExternalServices = this;

			SMTPServers = info.GetValue<SMTPServerSettingsCollection>(nameof(SMTPServers));
			SMTPServers.ExternalServices = this;
		}
		#endregion

		#region ISerializable Members
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue(nameof(Settings), Settings);
			info.AddValue(nameof(SMTPServers), SMTPServers);
		}
		#endregion

		#region INamed members
		/// <summary>
		/// Returns a fixed resource string. The setter ignores any value.
		/// </summary>
		public string Name
		{
			get => Strings.NotificationManagerEmail;
			set { }
		}

		/// <summary>
		/// With an owner this is "&lt;project item name&gt;.&lt;Name&gt;", otherwise just Name. The
		/// runtime passes its server settings' FullName to the alarm event.
		/// </summary>
		public string FullName
		{
			get
			{
				if (Owner != null)
				{
					return Owner.ProjectItem.Name + "." + Name;
				}

				return Name;
			}
		}

		public bool IsVisibleName => false;
		#endregion

		#region INotificationService impl
		public INotificationSettingsEditor CreateServiceSettingsEditor()
		{
			return new NotificationManagerMailEditor(this);
		}

		public Icon GetIcon()
		{
			return LR.GetIcon("Mail2.ico");
		}

		/// <summary>
		/// Null when the service is not owned.
		/// </summary>
		public INotificationManager NotificationManager
		{
			get
			{
				if (Owner != null)
				{
					return (INotificationManager)Owner.GetService(typeof(INotificationManager));
				}

				return null;
			}
		}
		#endregion

		#region IEmailNotificationSettings
		public IEmailNotificationSettingsCollection Settings { get; private set;}

		public ISMTPServerSettingsCollection SMTPServers { get; private set; }
		#endregion

		#region ProjectItemBoundObject
		public override bool IsDirty
		{
			get
			{
				// True if the base flag, either collection or any item in them is dirty.
				// Recipients are reset in ResetDirtyRecursive but not checked here.
				if (base.IsDirty)
				{
					return true;
				}

				//
				// Интегральная проверка того, что изменения производились не в списке конфигураций,
				// ни в одном из внутренних свойств.
				//
				if (Settings.IsDirty || Settings.Any(s => s.IsDirty) ||
					SMTPServers.IsDirty || SMTPServers.Any(s => s.IsDirty))
				{
					return true;
				}

				return false;
			}

			set => base.IsDirty = value;
		}

		#endregion

		#region services
		/// <summary>
		/// The runtime returned here is null outside the Starting to Stopping window.
		/// </summary>
		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(IEmailNotificationRuntime))
			{
				return _emailNotificationRuntime;
			}

			if (serviceType == typeof(IEmailNotificationService))
			{
				return this;
			}

			if (serviceType == typeof(IReadOnlyState))
            {
				return this;
            }

			// Undo is enabled only while the service is bound to a project item.
			if (serviceType == typeof(UndoPolicy))
			{
				if (ProjectItem != null)
				{
					return UndoPolicy.Current;
				}
				return UndoPolicy.Disabled;
			}

			return null;
		}
		#endregion

		#region ProjectItemBoundObject events
		/// <summary>
		/// Removes the service from the current owner's notification manager before the base class
		/// rebinds it.
		/// </summary>
		protected override void OnProjectItemChanging(IProjectItem newProjectItem)
		{
			if (ProjectItem != null)
			{
				((INotificationManager)Owner.GetService(typeof(INotificationManager))).NotificationServices.Remove(this);
			}

			base.OnProjectItemChanging(newProjectItem);
		}

		/// <summary>
		/// Adds the service to the new manager only after the base class has finished rebinding.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			if (ProjectItem != null)
			{
				NotificationManager.NotificationServices.Add(this);
			}
		}

		protected override void OnCompleteSaved(SerializationType savingType)
		{
			base.OnCompleteSaved(savingType);

			// Clears the dirty flags on the service, both collections, every item and every
			// recipient after each completed save.
			IsDirty = false;
			ResetDirtyRecursive();
		}

		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			switch (state)
			{
				// The runtime is disposed and dropped, so GetService returns null until the next
				// Starting.
				case ProjectItemState.Stopping:
					if (_emailNotificationRuntime != null)
					{
						_emailNotificationRuntime.Dispose();
						_emailNotificationRuntime = null;
					}
					break;
				// The runtime reads SMTPServers once when it is built. Servers added later are
				// registered only through on-demand lookup.
				case ProjectItemState.Starting:
					_emailNotificationRuntime = new EmailNotificationRuntime(this);
					break;
			}

			base.OnDesignModeChanging(state);
		}
		#endregion		

		protected override void ResetDirtyRecursive()
		{
			SMTPServers.IsDirty = false;
			foreach(var server in SMTPServers)
            {
				server.IsDirty = false;
            }
			Settings.IsDirty = false;
			foreach (var setting in Settings)
			{
				setting.IsDirty = false;
				setting.Recipients.IsDirty = false;

				foreach (var recipient in setting.Recipients)
					recipient.IsDirty = false;
			}
			base.ResetDirtyRecursive();
		}

		/// <summary>
		/// The base clone shares the collection references, so new collections owned by the clone
		/// are built and filled with clones of each item.
		/// </summary>
		public override object Clone()
		{
			EmailNotificationService clone = (EmailNotificationService)base.Clone();
			var SMTPServersClone = new SMTPServerSettingsCollection { ExternalServices = clone};
			var SettingsClone = new EmailNotificationSettingsCollection { ExternalServices = clone };

			foreach (ISMTPServerSettings settings in SMTPServers)
			{
				SMTPServersClone.Add((ISMTPServerSettings)((ICloneable)settings).Clone());
			}
			// DefaultItem is assigned from the source collection as it is.
			SMTPServersClone.DefaultItem = SMTPServers.DefaultItem;

			foreach (IEmailNotificationSettings settings in Settings)
			{
				SettingsClone.Add((IEmailNotificationSettings)((ICloneable)settings).Clone());
			}
			SettingsClone.DefaultItem = Settings.DefaultItem;

			clone.SMTPServers = SMTPServersClone;
			clone.Settings = SettingsClone;

			return clone;
		}
	}
}
