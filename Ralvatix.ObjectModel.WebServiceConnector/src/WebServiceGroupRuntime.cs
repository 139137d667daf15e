/*
 * Runtime counterpart of a WebServiceGroup bound to its tree node. On construction it checks the
 * stored object and fills the System tag: the group's full name, an empty error message and
 * IsError false. WebServiceOperationExecuteHelper and ExecuteAsyncCallback call its helpers to
 * write operation outputs, error state and the IsExecuting flag into the operation's tag. Start,
 * Stop and SetupDefaultValues have empty bodies.
 */
using System;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector
{
	/// <summary>
	/// Объект выполнения группы операций веб-сервиса.
	/// </summary>
	internal class WebServiceGroupRuntime : TaggedObjectRuntime
	{
		/// <summary>
		/// Must equal the tag name WebServiceGroup.OnProjectItemChanged registers.
		/// </summary>
		internal const string SYSTEM_TAG_NAME = "System";

		/// <summary>
		/// Ссылка на объект данных.
		/// </summary>
		private readonly WebServiceGroup _group = null;

		public WebServiceGroupRuntime(TaggedObjectPrimaryTreeNode node)
			: base(node)
		{
			Constraints.ParameterNotNull(node, "node");

			WebServiceGroup group = (node.StoredObject as WebServiceGroup);

			// A node holding anything other than a WebServiceGroup is rejected with
			// WebServiceException.
			if (group == null)
				throw new WebServiceException(Strings.FailedToGetWebServiceGroup);

			_group = group;

			// Filled at construction so the System tag has values before any operation runs.
			SetupSystemTag();
		}

		internal void SetupDefaultValues()
		{
		}

		internal void Start()
		{
		}

		internal void Stop()
		{
		}

		internal void SetValueInternal(string tag, string attribute, AttributeValue value)
		{
			// Callers outside the status helpers get the value-setting notifications; status writes below
			// skip it.
			SetValueInternal(tag, attribute, value, notify: true);
		}

		internal void SetErrorMessage(Exception x)
		{
			SetErrorMessage(SYSTEM_TAG_NAME, x);
		}

		internal void SetErrorMessage(string tagName, Exception x)
		{
			// A null exception means success: the message is emptied and IsError reset, clearing
			// any earlier failure on the tag.
			if (x == null) {
				SetValueInternal(tagName, "ErrorMessage", new AttributeValue(string.Empty), notify: false);
				SetValueInternal(tagName, "IsError", new AttributeValue(false), notify: false);
				return;
			}

			// Stores x.ToString(), which includes the exception type, message and stack trace.
			SetValueInternal(tagName, "ErrorMessage", new AttributeValue(x.ToString()), notify: false);
			SetValueInternal(tagName, "IsError", new AttributeValue(true), notify: false);
		}

		internal void SetOperationState(string tagName, bool state)
		{
			// IsExecuting is written with notifications, unlike the system attributes.
			SetValueInternal(tagName, "IsExecuting", new AttributeValue(state), notify: true);
		}

		private void SetupSystemTag()
		{
			SetValueInternal(SYSTEM_TAG_NAME, "GroupName", new AttributeValue(_group.FullName), notify: false);
			SetValueInternal(SYSTEM_TAG_NAME, "ErrorMessage", new AttributeValue(string.Empty), notify: false);
			SetValueInternal(SYSTEM_TAG_NAME, "IsError", new AttributeValue(false), notify: false);
		}
	}
}
