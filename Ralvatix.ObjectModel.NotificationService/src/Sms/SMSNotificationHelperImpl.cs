/*
 * Implements the SMS helper by finding services from any client object on every call and
 * forwarding the call to them. GetService gets the ISmsNotificationService from the client, either
 * as a project item or through an object tree context. GetRuntimeService then asks that service
 * for its ISmsNotificationRuntime. Sending, balance requests and modem checks go to the runtime,
 * while the two name lists read the service's configuration directly. Nothing is cached, so each
 * call uses the client's current project. A client that yields neither service causes a
 * NotificationException.
 */
using System;
using System.Linq;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.NotificationService.Sms
{
	/// <summary>
	/// SMS notification helper implementation
	/// </summary>
	public sealed class SMSNotificationHelperImpl : ISmsNotificationHelper
	{
		#region ISmsNotificationHelper Members

		public bool CheckGsmModem(object client, string modemName)
		{
			// The result and any errors come from the runtime's own check of the named modem.
			return GetRuntimeService(client).CheckGsmModem(modemName);
		}

		public string GetBalance(object client, string modemName)
		{
			return GetRuntimeService(client).GetBalance(modemName);
		}

		public void SendMessage(object client, string messageText)
		{
			// The overloads fall into three groups that are passed through unchanged: message
			// only, a named settings entry, or an explicit modem and phone number. Arguments left
			// out are not filled in here; the runtime overload with the matching signature handles
			// them.
			GetRuntimeService(client).SendMessage(messageText);
		}

		public void SendMessage(object client, string messageText, bool useTransliteration)
		{
			GetRuntimeService(client).SendMessage(messageText, useTransliteration);
		}

		public void SendMessage(object client, string messageText, bool useTransliteration, int copyCount)
		{
			GetRuntimeService(client).SendMessage(messageText, useTransliteration, copyCount);
		}

		public void SendMessage(object client, string messageText, bool useTransliteration, bool addEventAfterSent)
		{
			GetRuntimeService(client).SendMessage(messageText, useTransliteration, addEventAfterSent);
		}

		public void SendMessage(object client, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount)
		{
			GetRuntimeService(client).SendMessage(messageText, useTransliteration, addEventAfterSent, copyCount);
		}

		public void SendMessage(object client, string settingsName, string messageText)
		{
			// settingsName refers to a settings entry by its name, as listed by GetSettingsNames.
			GetRuntimeService(client).SendMessage(settingsName, messageText);
		}

		public void SendMessage(object client, string settingsName, string messageText, bool useTransliteration)
		{
			GetRuntimeService(client).SendMessage(settingsName, messageText, useTransliteration);
		}

		public void SendMessage(object client, string settingsName, string messageText, bool useTransliteration, int copyCount)
		{
			GetRuntimeService(client).SendMessage(settingsName, messageText, useTransliteration, copyCount);
		}

		public void SendMessage(object client, string settingsName, string messageText, bool useTransliteration, bool addEventAfterSent)
		{
			GetRuntimeService(client).SendMessage(settingsName, messageText, useTransliteration, addEventAfterSent);
		}

		public void SendMessage(object client, string settingsName, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount)
		{
			GetRuntimeService(client).SendMessage(settingsName, messageText, useTransliteration, addEventAfterSent, copyCount);
		}

		public void SendMessage(object client, string modemName, string phoneNumber, string messageText)
		{
			// This group names the modem and phone number directly instead of going through a
			// settings entry.
			GetRuntimeService(client).SendMessage(modemName, phoneNumber, messageText);
		}

		public void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration)
		{
			GetRuntimeService(client).SendMessage(modemName, phoneNumber, messageText, useTransliteration);
		}

		public void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration, int copyCount)
		{
			GetRuntimeService(client).SendMessage(modemName, phoneNumber, messageText, useTransliteration, copyCount);
		}

		public void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent)
		{
			GetRuntimeService(client).SendMessage(modemName, phoneNumber, messageText, useTransliteration, addEventAfterSent);
		}

		public void SendMessage(object client, string modemName, string phoneNumber, string messageText, bool useTransliteration, bool addEventAfterSent, int copyCount)
		{
			GetRuntimeService(client).SendMessage(modemName, phoneNumber, messageText, useTransliteration, addEventAfterSent, copyCount);
		}

		public string[] GetModemNames(object client)
		{
			// Names keep the order of GSMDevices, and an empty device list gives an empty array.
			return GetService(client).GSMDevices.Select(device => device.Name).ToArray();
		}

		public string[] GetSettingsNames(object client)
		{
			// Cast throws InvalidCastException if any entry in Settings is not an
			// ISmsNotificationSettings.
			return GetService(client).Settings.Cast<ISmsNotificationSettings>().Select(settings => settings.Name).ToArray();
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Project items are asked directly; any other client is first adjusted to an object tree
		/// node context. Throws rather than returning null.
		/// </summary>
		private static ISmsNotificationService GetService(object client)
		{
			ISmsNotificationService service = null;
			if (client is IProjectItem)
			{
				// The cast throws InvalidCastException if the item returns an object of another
				// type. A null result passes to the check below.
				service = (ISmsNotificationService)(client as IProjectItem).GetService(typeof(ISmsNotificationService));
			}
			else
			{
				object context = Locator.AdjustContext(ObjectTreeNodeLocator.ValidContextTypeForThisType, client);
				// When the adjusted context is not a service provider, service stays null and the
				// check below throws.
				if (context is IServiceProvider)
				{
					service = (ISmsNotificationService)(context as IServiceProvider).GetService(typeof(ISmsNotificationService));
				}
			}

			if (service == null)
			{
				throw new NotificationException(Resources.Strings.SMSNotificationServiceNotSupport);
			}

			return service;
		}

		private static ISmsNotificationRuntime GetRuntimeService(object client)
		{
			// The notification service itself provides the runtime. A project whose service exists
			// but has no runtime fails here with the same message as a missing service.
			ISmsNotificationRuntime service = (ISmsNotificationRuntime)GetService(client).GetService(typeof(ISmsNotificationRuntime));
			if (service == null)
			{
				throw new NotificationException(Resources.Strings.SMSNotificationServiceNotSupport);
			}

			return service;
		}

		#endregion
	}
}
