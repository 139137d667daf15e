/*
 * Runs one web service operation for a tag. It resolves the tag's group, the group runtime, the
 * connector and the web service manager, and returns silently when any of them is missing or when
 * the group or connector is disabled. Input (In and Ref) parameters are copied from the tag's
 * attributes, IsExecuting is set, and the call runs either synchronously, with outputs written
 * back at once, or asynchronously, with ExecuteAsyncCallback writing them on completion. Each path
 * that marks the call finished releases the endpoint, clears IsExecuting, then sets or clears the
 * tag's error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.WebServiceConnector
{
	public static class WebServiceOperationExecuteHelper
	{
		/// <summary>
		/// Any client that is not a WebServiceTagDescriptor is ignored.
		/// </summary>
		public static void ExecuteOperation(object client)
		{
			WebServiceTagDescriptor tag = client as WebServiceTagDescriptor;

			if (tag == null)
				return;

			WebServiceGroup group = tag.Owner as WebServiceGroup;

			if (group == null)
				return;

			// A disabled group exits before anything is written, so IsExecuting and the error
			// attributes keep their earlier values.
			if (group.Enabled == false)
				return;

			TaggedObjectHolderTreeNode groupNode = group.Owner as TaggedObjectHolderTreeNode;

			if (groupNode == null)
				return;

			WebServiceGroupRuntime groupRuntime = groupNode.DataAccess as WebServiceGroupRuntime;

			if (groupRuntime == null)
				return;

			WebServiceConnectorObject connector = group.GetConnector();

			if (connector == null || connector.Enabled == false)
				return;

			TaggedObjectPrimaryTreeNode connectorNode = connector.Owner as TaggedObjectPrimaryTreeNode;

			if (connectorNode == null)
				return;

			IWebSvcManager webSvcManager = (IWebSvcManager)connectorNode.GetService(typeof(IWebSvcManager));

			if (webSvcManager == null)
				return;

			Exception operationException = null;

			try {
				// The callback is passed only in asynchronous mode; a failed lookup by service or
				// endpoint id lands in the outer catch and is recorded on the tag.
				var runtimeEndpoint = webSvcManager.Runtime.Services[connector.WebServiceId].QueryAsyncEndpointById(
					connector.EndPointId,
					null,
					group.RunAsynchronously ? new ExecuteAsyncCallback(tag, groupRuntime) : null,
					null);

				IWebSvcRuntimeOperationAsync operation = runtimeEndpoint.Contract.Operations[tag.WebSvcOperationId];

				foreach (IWebSvcRuntimeParameter inputOutputParameter in operation.Parameters.Where(
					p => p.Direction == WebParameterDirection.In || p.Direction == WebParameterDirection.Ref))
				{
					// Each input comes from the tag attribute with the same name as the parameter.
					inputOutputParameter.Value = groupRuntime.GetValue(tag.Name, inputOutputParameter.Name).AsObject;
				}

				// Set before execution starts; each branch below clears it once the call finishes
				// or fails.
				groupRuntime.SetOperationState(tag.Name, true);

				if (group.RunAsynchronously) {
					IDictionary<string, object> asyncState = new Dictionary<string, object>(2) {
						{ "endpoint", runtimeEndpoint },
						{ "operation", operation }
					};

					// When the asynchronous start fails, the callback will not run, so the endpoint
					// is released and the state and error are set here; on success the callback
					// releases the endpoint and clears the state.
					if (operation.ExecuteAsync(asyncState, out operationException) == false) {
						runtimeEndpoint.Release();
						groupRuntime.SetOperationState(tag.Name, false);
						groupRuntime.SetErrorMessage(tag.Name, operationException);
					}
				}
				else {
					/* Ответ будет получен синхронно. */
					try {
						// When ExecuteSync returns false, no outputs are written and the exception
						// it reports is stored by the finally block.
						if (operation.ExecuteSync(out operationException)) {
							foreach (var outputParameter in operation.Parameters.Where(
								p => p.Direction == WebParameterDirection.Out || p.Direction == WebParameterDirection.Ref || p.Direction == WebParameterDirection.Return))
							{
								// First throws when the tag has no attribute named after an output
								// parameter; the catch below turns that into the tag's error.
								AttributeDescriptor output = tag.AttributeDescriptors.First(attr => attr.Name == outputParameter.Name);
								AttributeValue value = new AttributeValue(output.ValueType);
								value.SetValue(outputParameter.Value);
								groupRuntime.SetValueInternal(tag.Name, outputParameter.Name, value);
							}
						}
					}
					catch (Exception x) {
						// Caught here so that the finally block still releases the endpoint; the
						// error is also traced to the connector log.
						operationException = x;
						WebServiceConnectorLog.Trace.TraceEvent(TraceEventType.Error, 0, x.ToString());
					}
					finally {
						runtimeEndpoint.Release();
						groupRuntime.SetOperationState(tag.Name, false);
						groupRuntime.SetErrorMessage(tag.Name, operationException);
					}
				}
			}
			catch (Exception x) {
				// Handles failures before the inner try, such as the endpoint lookup or copying
				// inputs.
				groupRuntime.SetOperationState(tag.Name, false);
				groupRuntime.SetErrorMessage(tag.Name, x);
			}
		}
	}

	/// <summary>
	/// Carries the tag and group runtime from ExecuteOperation to the asynchronous completion.
	/// </summary>
	internal class ExecuteAsyncCallback : IWebSvcRuntimeAsyncCallback
	{
		private readonly WebServiceTagDescriptor _tag = null;
		private readonly WebServiceGroupRuntime _dataAccess = null;

		internal ExecuteAsyncCallback(WebServiceTagDescriptor tag, WebServiceGroupRuntime dataAccess)
		{
			_tag = tag;
			_dataAccess = dataAccess;
		}

		/// <summary>
		/// context is the dictionary built in ExecuteOperation, with "endpoint" and "operation"
		/// keys.
		/// </summary>
		public void OnComplete(Guid operationId, object context, bool canceled, Exception error)
		{
			var asyncState = (IDictionary<string, object>)context;

			// Outputs are written only when the call was not canceled and no error was reported. A
			// cancellation with a null error still clears the tag's error state.
			if (canceled == false && error == null) {
				foreach (var outputParameter in ((IWebSvcRuntimeOperationAsync)asyncState["operation"]).Parameters.Where(
					p => p.Direction == WebParameterDirection.Out || p.Direction == WebParameterDirection.Ref || p.Direction == WebParameterDirection.Return))
				{
					AttributeDescriptor output = _tag.AttributeDescriptors.First(attr => attr.Name == outputParameter.Name);
					AttributeValue value = new AttributeValue(output.ValueType);
					value.SetValue(outputParameter.Value);
					_dataAccess.SetValueInternal(_tag.Name, outputParameter.Name, value);
				}
			}

			((IWebSvcRuntimeEndpointAsync)asyncState["endpoint"]).Release();
			// Cleared after the endpoint is released, the same order as the synchronous path.
			_dataAccess.SetOperationState(_tag.Name, false);
			_dataAccess.SetErrorMessage(_tag.Name, error);
		}
	}
}
