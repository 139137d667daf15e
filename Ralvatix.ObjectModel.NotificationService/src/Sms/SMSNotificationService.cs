using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	/// <summary>
	/// SMS notification service.
	/// </summary>
	[Serializable]
	public sealed class SMSNotificationService : ProjectItemBoundObject, ISmsNotificationService
	{
		#region Private Fields

		/// <summary>
		/// Runtime object.
		/// </summary>
		private ISmsNotificationRuntime _smsNotificationRuntime;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SMSNotificationService"/> class.
		/// </summary>
		public SMSNotificationService()
		{
			// Each collection gets a back reference to this service so that its items can reach
			// the owning service.
			Settings = new SMSNotificationSettingsCollection { ExternalServices = this };
			GSMDevices = new GSMDeviceCollection { ExternalServices = this };
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The context.</param>
		public SMSNotificationService(SerializationInfo info, StreamingContext context)
		{
			// The keys must match those written in GetObjectData. The back references are not
			// serialized, so they are restored by hand here.
			Settings = info.GetValue<SMSNotificationSettingsCollection>("Settings");
			Settings.ExternalServices = this;
			GSMDevices = info.GetValue<GSMDeviceCollection>("GSMDevices");
			GSMDevices.ExternalServices = this;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Populates the serialization info with the data of this object.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Settings", Settings);
			info.AddValue("GSMDevices", GSMDevices);
		}

		#endregion

		#region INotificationService Members

		/// <summary>
		/// Returns GSM Notification settings editor.
		/// </summary>
		/// <returns>Returns GSM Notification settings editor.</returns>
		public INotificationSettingsEditor CreateServiceSettingsEditor()
		{
			return new NotificationManagerSMSEditor(this);
		}

		/// <summary>
		/// Returns SMS notification manager icon.
		/// </summary>
		/// <returns>SMS notification manager icon.</returns>
		public Icon GetIcon()
		{
			return LR.GetIcon("sms.ico");
		}

		/// <summary>
		/// Notification Manager.
		/// </summary>
		public INotificationManager NotificationManager
		{
			get
			{
				// Returns null when there is no owner.
				return Owner == null ? null : (INotificationManager)Owner.GetService(typeof(INotificationManager));
			}
		}

		#endregion

		#region INamedObject Members

		/// <summary>
		/// Name.
		/// </summary>
		public string Name
		{
			get { return Strings.NotificationManagerSms; }
			// The setter ignores the value, because the name always comes from the localized
			// resource.
			set { }
		}

		/// <summary>
		/// FullName.
		/// </summary>
		public string FullName
		{
			get
			{
				return Owner != null ?
					Owner.ProjectItem.Name + "." + Name :
					Name;
			}
		}

		/// <summary>
		/// Is name is visible.
		/// </summary>
		public bool IsVisibleName
		{
			get { return false; }
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Returns collection of SMS notification settings with which SMS notification service will be working.
		/// </summary>
		public ISmsNotificationSettingsCollection Settings { get; private set; }

		/// <summary>
		/// Returns collection of GSM devices
		/// </summary>
		public IGsmDeviceCollection GSMDevices { get; private set; }

		#endregion

		#region IDirtyState Members

		/// <summary>
		/// Gets the dirt state.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				// Dirty if this object, either collection, or any item in either collection is
				// marked dirty.
				return base.IsDirty
					|| Settings.IsDirty
					|| Settings.Any(s => s.IsDirty)
					|| GSMDevices.IsDirty
					|| GSMDevices.Any(g => g.IsDirty);
			}
			set
			{
				base.IsDirty = value;
			}
		}
		#endregion

		#region Overrides

		/// <summary>
		/// GetService.
		/// </summary>
		/// <param name="serviceType">Service type.</param>
		/// <returns>Service instance.</returns>
		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(ISmsNotificationRuntime))
				return _smsNotificationRuntime;

			if (serviceType == typeof(ISmsNotificationService))
				return this;

			if (serviceType == typeof(IReadOnlyState))
				return this;

			// Undo is disabled while the service is not bound to a project item.
			if (serviceType == typeof(UndoPolicy))
				return ProjectItem == null ? UndoPolicy.Disabled : UndoPolicy.Current;

			return null;
		}

		/// <summary>
		/// When overridden in a derived class, ReactProjectItemChanging event handler for the project item.
		/// </summary>
		/// <param name="newProjectItem">The new project item.</param>
		protected override void OnProjectItemChanging(IProjectItem newProjectItem)
		{
			// The service is removed from the notification manager while the old project item is
			// still current, before base switches it. It is added back only after the change, in
			// OnProjectItemChanged.
			if (ProjectItem != null)
				NotificationManager.NotificationServices.Remove(this);

			base.OnProjectItemChanging(newProjectItem);
		}

		/// <summary>
		/// When overridden in a derived class, raises the ReactProjectItemChanged event.
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			if (ProjectItem != null)
				NotificationManager.NotificationServices.Add(this);
		}

		/// <summary>
		/// Raises the <see cref="ProjectItemBoundObjectWithXmlSerialize.CompleteSaved"/> event.
		/// </summary>
		protected override void OnCompleteSaved(SerializationType savingType)
		{
			base.OnCompleteSaved(savingType);

			// The dirty flags are cleared only after the base save handling has completed.
			IsDirty = false;
			ResetDirtyRecursive();
		}

		/// <summary>
		/// Executes actions for switching SMS notification service between design and run time modes.
		/// </summary>
		/// <param name="state">A value that is used to identify a project item status <see cref="ProjectItemState"/>.</param>
		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			switch (state)
			{
				case ProjectItemState.Stopping:
					// Leaving runtime disposes the runtime object. It is set to null so that
					// GetService returns null in design mode.
					if (_smsNotificationRuntime != null)
					{
						_smsNotificationRuntime.Dispose();
						_smsNotificationRuntime = null;
					}
					break;
				case ProjectItemState.Starting:
					// The runtime copies the GSM devices as they are at this moment. Devices added
					// later are not used until the next switch to runtime.
					_smsNotificationRuntime = new SMSNotificationRuntime(this);
					break;
			}
			base.OnDesignModeChanging(state);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Resets to dirty state recursive.
		/// </summary>		
		protected override void ResetDirtyRecursive()
		{
			GSMDevices.IsDirty = false;
			foreach (IGsmDevice device in GSMDevices)
				device.IsDirty = false;

			Settings.IsDirty = false;
			foreach (ISmsNotificationSettings setting in Settings)
			{
				setting.IsDirty = false;
				setting.Recipients.IsDirty = false;
				foreach (var r in setting.Recipients)
					r.IsDirty = false;
			}

			base.ResetDirtyRecursive();
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Clones instance.
		/// </summary>
		/// <returns>Clone instance.</returns>
		public override object Clone()
		{
			// Fresh collections are built and bound to the clone, so the clone's items and back
			// references are not shared with this instance.
			SMSNotificationService clone = ((SMSNotificationService)base.Clone());

			GSMDeviceCollection devices = new GSMDeviceCollection { ExternalServices = clone };
			foreach (IGsmDevice r in GSMDevices)
				devices.Add((IGsmDevice)r.Clone());
			// DefaultItem is assigned the original collection's value as it stands, not looked up
			// among the cloned items.
			devices.DefaultItem = GSMDevices.DefaultItem;

			SMSNotificationSettingsCollection settings = new SMSNotificationSettingsCollection { ExternalServices = clone };
			foreach (ISmsNotificationSettings r in Settings)
				settings.Add((ISmsNotificationSettings)r.Clone());
			settings.DefaultItem = Settings.DefaultItem;

			clone.GSMDevices = devices;
			clone.Settings = settings;

			return clone;
		}

		#endregion

		public static readonly Guid Id = new Guid("A4BE3D2D-5014-4d7f-8E28-60C69518F069");
	}
}
