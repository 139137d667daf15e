/*
 * Runs the tree-browse and tag operations of a web service contract synchronously and turns their
 * raw return and output values into the Wt item types. Each public method follows the same path: a
 * Before* method looks up the named operation in Operations and writes its input parameters,
 * ExecuteSync runs it, and the matching After* method checks that it got the right operation and
 * converts the results. The operation object returned by Operations carries the inputs written by
 * Before* into the execution and then the outputs read by After*, so for one call the order Before
 * → ExecuteSync → After must be kept. Exceptions from any of the three steps are collected in one
 * variable and thrown after the try block.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;

using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Clients.WebServiceClient.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Errors;
using Ralvatix.ObjectModel.WebServiceWideTrack.Types;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.IWTWebServiceBrowse
{
	/// <summary>
	/// Binds the browse operations to the generic runtime contract; the constructor hands the base
	/// class a factory that wraps each operation description in a WebSvcRuntimeOperationAsync tied
	/// to the same endpoint.
	/// </summary>
	internal class WTWebServiceBrowseContract : 
		WebSvcRuntimeContract<IWebSvcRuntimeOperationAsync>, IWTWebServiceBrowseContract
	{
		#region IWTWebServiceBrowseContract Members
		public int GetRootNode(out WtNodeItem rootNode)
		{
			rootNode = null;
			// Stays -1 when ExecuteSync returns false without reporting an exception, so the
			// caller gets -1 and a null rootNode.
			int rc = -1;
			Exception gex = null;
			try
			{
				IWebSvcRuntimeOperationAsync operation = BeforeGetRootNode(
				);
				// ExecuteSync can signal failure by returning false, by filling gex, or both;
				// After* runs only on a true result.
				if (operation.ExecuteSync(out gex))
				{
					rc = AfterGetRootNode(operation, out rootNode);
				}
			}
			catch (Exception ex)
			{
				// Exceptions thrown by Before* or After* end up in the same variable as execution
				// errors, so all failures leave through the single throw below.
				gex = ex;
			}

			if (gex != null)
			{
				throw gex;
			}

			return rc;
		}

		public int GetNode(Guid nodeId, string filter, bool isDeepScanning, bool isIncludeTags, out WtNodeItem node)
		{
			// Stays null unless AfterGetNode sees a success code.
			node = null;
			int rc = -1;
			Exception gex = null;
			try
			{
				IWebSvcRuntimeOperationAsync operation = BeforeGetNode(
					nodeId, filter, isDeepScanning, isIncludeTags);
				if (operation.ExecuteSync(out gex))
				{
					rc = AfterGetNode(operation, out node);
				}
			}
			catch (Exception ex)
			{
				gex = ex;
			}

			if (gex != null)
			{
				throw gex;
			}

			return rc;
		}

		public int GetNodeTags(Guid nodeId, string filter, out WtTagItemWithAttributes[] tagsWithAttrs)
		{
			// Starts as an empty array, not null, so callers can enumerate the result even when
			// the call fails or returns no tags.
			tagsWithAttrs = new WtTagItemWithAttributes[0];
			int rc = -1;
			Exception gex = null;
			try
			{
				IWebSvcRuntimeOperationAsync operation = BeforeGetNodeTags(
					nodeId, filter);
				if (operation.ExecuteSync(out gex))
				{
					rc = AfterGetNodeTags(operation, out tagsWithAttrs);
				}
			}
			catch (Exception ex)
			{
				gex = ex;
			}

			if (gex != null)
			{
				throw gex;
			}

			return rc;
		}

		public int[] GetTagsAttributes(WtTagItem[] tags, out WtTagItemWithAttributes[] tagsWithAttrs)
		{
			int[] rc = new int[0];
			tagsWithAttrs = new WtTagItemWithAttributes[0];
			// An empty or null request returns empty arrays at once, without looking up or running
			// the operation.
			if (tags == null || tags.Length == 0)
			{
				return rc;
			}

			Exception gex = null;
			try
			{
				IWebSvcRuntimeOperationAsync operation = BeforeGetTagsAttributes(
					tags);
				if (operation.ExecuteSync(out gex))
				{
					rc = AfterGetTagsAttributes(operation, tags, out tagsWithAttrs);
				}
			}
			catch (Exception ex)
			{
				gex = ex;
			}

			if (gex != null)
			{
				throw gex;
			}

			return rc;
		}

		public WtTagItemVerificationResult[] VerifyTags(WtTagItem[] tags)
		{
			WtTagItemVerificationResult[] rc = new WtTagItemVerificationResult[0];
			// Null or empty input short-circuits the same way, so the service is never called with
			// no tags.
			if (tags == null || tags.Length == 0)
			{
				return rc;
			}

			Exception gex = null;
			try
			{
				IWebSvcRuntimeOperationAsync operation = BeforeVerifyTags(
					tags);
				if (operation.ExecuteSync(out gex))
				{
					rc = AfterVerifyTags(operation, tags);
				}
			}
			catch (Exception ex)
			{
				gex = ex;
			}

			if (gex != null)
			{
				throw gex;
			}

			return rc;
		}

		public string BrowseCheckConnection()
		{
			// Returned unchanged if ExecuteSync returns false without an exception.
			string rc = string.Empty;
			Exception gex = null;
			try
			{
				IWebSvcRuntimeOperationAsync operation = BeforeBrowseCheckConnection(
				);
				if (operation.ExecuteSync(out gex))
				{
					rc = AfterBrowseCheckConnection(operation);
				}
			}
			catch (Exception ex)
			{
				gex = ex;
			}

			if (gex != null)
			{
				throw gex;
			}

			return rc;
		}

		#endregion

		/// <summary>
		/// These names are the keys used to find operations in Operations and the values each
		/// After* compares against, so they must match the operation names in the contract
		/// description.
		/// </summary>
		internal const string CheckConnectionOperation = "CheckConnectionWebServiceBrowse";

		internal const string VerifyOperation = "VerifyTags";

		internal const string GetRootNodeOperation = "GetRootNode";
		internal const string GetNodeOperation = "GetNode";
		internal const string GetNodeTagsOperation = "GetNodeTags";
		internal const string GetTagsAttributesOperation = "GetTagsAttributes";

		public WTWebServiceBrowseContract(
			WebSvcRuntimeEndpoint endpoint, IWebSvcContract descriptor) :
			base(endpoint, descriptor,
			(o) => new WebSvcRuntimeOperationAsync(o, endpoint))
		{
		}

		/// <summary>
		/// The cast throws InvalidCastException if RuntimeEndpoint is not a
		/// WTWebServiceBrowseEndpointAsync.
		/// </summary>
		private WTWebServiceBrowseEndpointAsync WtRuntimeEndpoint
		{
			get
			{
				return ((WTWebServiceBrowseEndpointAsync)(this.RuntimeEndpoint));
			}
		}

		#region GetRootNode
		internal IWebSvcRuntimeOperationAsync BeforeGetRootNode(
		)
		{
			// A null lookup means the contract description has no operation with this name; that
			// is reported as a WebSvcException rather than a null reference later.
			IWebSvcRuntimeOperationAsync operation = this.Operations[GetRootNodeOperation];
			if (operation == null)
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationNameOnContract, FullName,
					GetRootNodeOperation));
			}

			return operation;
		}

		internal int AfterGetRootNode(IWebSvcRuntimeOperationAsync operation, out WtNodeItem rootNode)
		{
			// Guards against converting the outputs of a different operation with this method's
			// expectations.
			if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, GetRootNodeOperation))
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationOnContract, operation.NativeName, GetRootNodeOperation,
					FullName));
			}

			rootNode = null;
			// The return value is read as an int status code, and the output parameter is read
			// only when IsSucceeded accepts it; on failure the code is still returned with a null
			// node.
			int rc = (int)operation.Parameters.Return.Value;
			if (WtWebSvcErrors.Instance.IsSucceeded(rc))
			{
				// The wrapper turns the service's node descriptor object into a WtNodeItem.
				var wtNode = new WTWebNodeDescriptorWrapper(operation.Parameters.Output["rootNode"].Value);
				rootNode = wtNode.BuildInnerType();
			}

			return rc;
		}
		#endregion

		#region GetNode
		internal IWebSvcRuntimeOperationAsync BeforeGetNode(
			Guid nodeId, string filter, bool isDeepScanning, bool isIncludeTags)
		{
			IWebSvcRuntimeOperationAsync operation = this.Operations[GetNodeOperation];
			if (operation == null)
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationNameOnContract, FullName,
					GetNodeOperation));
			}

			operation.Parameters.Input["nodeId"].Value = nodeId;
			// A null filter is sent as an empty string here, while BeforeGetNodeTags passes its
			// filter through unchanged, null included.
			operation.Parameters.Input["filter"].Value = filter ?? string.Empty;
			operation.Parameters.Input["isDeepScanning"].Value = isDeepScanning;
			operation.Parameters.Input["isIncludeTags"].Value = isIncludeTags;

			return operation;
		}

		internal int AfterGetNode(IWebSvcRuntimeOperationAsync operation, out WtNodeItem node)
		{
			if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, GetNodeOperation))
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationOnContract, operation.NativeName, GetNodeOperation,
					FullName));
			}

			node = null;
			int rc = (int)operation.Parameters.Return.Value;
			if (WtWebSvcErrors.Instance.IsSucceeded(rc))
			{
				var wtNode = new WTWebNodeDescriptorWrapper(operation.Parameters.Output["node"].Value);
				node = wtNode.BuildInnerType();
			}

			return rc;
		}
		#endregion

		#region GetNodeTags
		internal IWebSvcRuntimeOperationAsync BeforeGetNodeTags(
			Guid nodeId, string filter)
		{
			IWebSvcRuntimeOperationAsync operation = this.Operations[GetNodeTagsOperation];
			if (operation == null)
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationNameOnContract, FullName,
					GetNodeTagsOperation));
			}

			operation.Parameters.Input["nodeId"].Value = nodeId;
			operation.Parameters.Input["filter"].Value = filter;

			return operation;
		}

		internal int AfterGetNodeTags(IWebSvcRuntimeOperationAsync operation, out WtTagItemWithAttributes[] tagsWithAttrs)
		{
			if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, GetNodeTagsOperation))
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationOnContract, operation.NativeName, GetNodeTagsOperation,
					FullName));
			}

			tagsWithAttrs = new WtTagItemWithAttributes[0];
			int rc = (int)operation.Parameters.Return.Value;
			if (WtWebSvcErrors.Instance.IsSucceeded(rc))
			{
				var tagDescrs = (IEnumerable)operation.Parameters.Output["tags"].Value;
				if (tagDescrs != null)
				{
					// One wrapper is reused for every element by swapping SourceObject, so each
					// item must be built before the next assignment; the list capacity comes from
					// the element count.
					var wtTagsWithAttrs = new List<WtTagItemWithAttributes>(tagDescrs.GetCountArray());
					var wtTagWithAttrs = new WTWebTagDescriptorWrapper(null);
					foreach (var td in tagDescrs)
					{
						wtTagWithAttrs.SourceObject = td;
						var tagWithAttrs = wtTagWithAttrs.BuildInnerType();
						wtTagsWithAttrs.Add(tagWithAttrs);
					}

					// A null tags output leaves the empty array in place even on success.
					tagsWithAttrs = wtTagsWithAttrs.ToArray();
				}
			}

			return rc;
		}
		#endregion

		#region GetTagsAttributes
		internal IWebSvcRuntimeOperationAsync BeforeGetTagsAttributes(
			WtTagItem[] tags)
		{
			IWebSvcRuntimeOperationAsync operation = this.Operations[GetTagsAttributesOperation];
			if (operation == null)
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationNameOnContract, FullName,
					GetTagsAttributesOperation));
			}

			// Only the tag Ids are sent, in the order of the tags array.
			var tagIds = new List<Guid>(tags.Select(item => item.Id));

			operation.Parameters.Input["tagsIds"].Value = tagIds.ToArray();

			return operation;
		}

		internal int[] AfterGetTagsAttributes(IWebSvcRuntimeOperationAsync operation, WtTagItem[] tags, out WtTagItemWithAttributes[] tagsWithAttrs)
		{
			if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, GetTagsAttributesOperation))
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationOnContract, operation.NativeName, GetTagsAttributesOperation,
					FullName));
			}

			var wtTagsResults = new int[tags.Length];
			tagsWithAttrs = new WtTagItemWithAttributes[0];
			// The return value is an int code array that must have exactly one entry per requested
			// tag; for example 3 tags and 2 codes trace and throw InvalidWtTagsCount with the
			// counts 3 and 2.
			var rc = (int[])operation.Parameters.Return.Value;
			if (rc == null || rc.Length != wtTagsResults.Length)
			{
				var gex = new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidWtTagsCount, GetTagsAttributesOperation,
					tags.Length, rc != null ? rc.Length : 0));
				WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, gex);
				throw gex;
			}

			var tagIdsToAttrs = (IDictionary)operation.Parameters.Output["tagIdsToAttrs"].Value;
			// The Id-to-attributes dictionary must also hold exactly one entry per requested tag,
			// checked the same way.
			var attrsCount = tagIdsToAttrs != null ? tagIdsToAttrs.GetCountCollection() : 0;
			if (tagIdsToAttrs == null || tags.Length != attrsCount)
			{
				var gex = new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidWtTagsCount, GetTagsAttributesOperation,
					tags.Length, attrsCount));
				WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, gex);
				throw gex;
			}

			// The codes are copied into a fresh array sized to tags.Length, in the order the
			// service returned them.
			rc.CopyTo(wtTagsResults, 0);

			var wtTagsWithAttrs = new List<WtTagItemWithAttributes>(tags.Length);
			var wtTagAttrsDscr = new WTWebTagAttributeDescriptorWrapper(null);
			// Results are built in dictionary enumeration order, which need not match the order of
			// tags.
			foreach (DictionaryEntry de in tagIdsToAttrs)
			{
				var _wtTagId = (Guid)de.Key;
				// Each returned Id must belong to a requested tag, otherwise the whole call fails;
				// if tags holds the same Id twice, the first match is used.
				var _wtTag = tags.FirstOrDefault(i => i.Id == _wtTagId);
				if (_wtTag == null)
				{
					var gex = new WebSvcException(StringUtilities.FormatString(
						Resources.Strings.UnknownWtTagIdOnOperation, _wtTagId.ToString("B"),
						GetTagsAttributesOperation));
					WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, gex);
					throw gex;
				}

				var _wtTagAttrs = new List<WtTagAttributeItem>();

				// A null attribute list for a tag gives that tag an empty attribute list rather
				// than an error.
				var wtTagAttrs = (IEnumerable)de.Value;
				if (wtTagAttrs != null)
				{
					foreach (var wtTagAttr in wtTagAttrs)
					{
						// As above, a single wrapper is reused for every attribute by swapping its
						// SourceObject.
						wtTagAttrsDscr.SourceObject = wtTagAttr;
						_wtTagAttrs.Add(wtTagAttrsDscr.BuildInnerType());
					}
				}

				wtTagsWithAttrs.Add(new WtTagItemWithAttributes(_wtTag, _wtTagAttrs));
			}

			tagsWithAttrs = wtTagsWithAttrs.ToArray();

			return wtTagsResults;
		}
		#endregion

		#region VerifyTags
		internal IWebSvcRuntimeOperationAsync BeforeVerifyTags(
			WtTagItem[] tags)
		{
			IWebSvcRuntimeOperationAsync operation = this.Operations[VerifyOperation];
			if (operation == null)
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationNameOnContract, FullName,
					VerifyOperation));
			}

			// ToDictionary throws ArgumentException if two tags share an Id, so duplicates fail
			// before the operation runs.
			var tagIdsToNodeIds= tags.ToDictionary(k => k.Id, v => v.FullIdParts);

			operation.Parameters.Input["tagIdsToNodes"].Value = tagIdsToNodeIds;

			return operation;
		}

		internal WtTagItemVerificationResult[] AfterVerifyTags(IWebSvcRuntimeOperationAsync operation, WtTagItem[] tags)
		{
			if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, VerifyOperation))
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationOnContract, operation.NativeName, VerifyOperation,
					FullName));
			}

			var tagsResults = (IEnumerable)operation.Parameters.Return.Value;
			// The number of verification results must match the number of tags; a null return
			// counts as zero.
			var tagsResultsCount = tagsResults != null ? tagsResults.GetCountArray() : 0;
			if (
				tagsResults == null || tags.Length != tagsResultsCount)
			{
				var gex = new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidWtTagsCount, VerifyOperation,
					tags.Length, tagsResultsCount));
				WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, gex);
				throw gex;
			}

			var wtTagsResults = new List<WtTagItemVerificationResult>(tags.Length);
			var wtTagVerificationResult = new WTWebTagVerificationResultWrapper(null);
			// Each result is kept in service order, but its TagId must match one of the requested
			// tags or the call is traced and thrown.
			foreach (var tagResult in tagsResults)
			{
				wtTagVerificationResult.SourceObject = tagResult;
				var _innerResult = wtTagVerificationResult.BuildInnerType();
				if (tags.FirstOrDefault(i => i.Id == _innerResult.TagId) == null)
				{
					var gex = new WebSvcException(StringUtilities.FormatString(
						Resources.Strings.UnknownWtTagIdOnOperation, _innerResult.TagId.ToString("B"),
						VerifyOperation));
					WebServiceClientLog.Trace.TraceData(TraceEventType.Error, 0, gex);
					throw gex;
				}

				wtTagsResults.Add(_innerResult);
			}
			return wtTagsResults.ToArray();
		}
		#endregion

		#region Browse checkConnection
		internal IWebSvcRuntimeOperationAsync BeforeBrowseCheckConnection(
		)
		{
			IWebSvcRuntimeOperationAsync operation = this.Operations[CheckConnectionOperation];
			if (operation == null)
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationNameOnContract, FullName,
					CheckConnectionOperation));
			}

			return operation;
		}

		internal string AfterBrowseCheckConnection(IWebSvcRuntimeOperationAsync operation)
		{
			if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, CheckConnectionOperation))
			{
				throw new WebSvcException(StringUtilities.FormatString(
					Resources.Strings.InvalidOperationOnContract, operation.NativeName, CheckConnectionOperation,
					FullName));
			}

			// The as-cast yields null if the return value is not a string, so callers can receive
			// null instead of the empty-string default.
			return operation.Parameters.Return.Value as string;
		}
		#endregion
	}
}
