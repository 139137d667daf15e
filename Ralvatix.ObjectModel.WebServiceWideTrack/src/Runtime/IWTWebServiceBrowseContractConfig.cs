using System;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime
{
	/// <summary>
	/// Operations of the browse contract of the WideTrack service (node/tag tree, attributes, checks).
	/// </summary>
	public interface IWTWebServiceBrowseContractConfig
	{
		int GetRootNode(out WtNodeItem rootNode);

		int GetNode(Guid nodeId, string filter, bool isDeepScanning, bool isIncludeTags, out WtNodeItem node);

		int GetNodeTags(Guid nodeId, string filter, out WtTagItemWithAttributes[] tagsWithAttrs);

		int[] GetTagsAttributes(WtTagItem[] tags, out WtTagItemWithAttributes[] tagsWithAttrs);

		WtTagItemVerificationResult[] VerifyTags(WtTagItem[] tags);

		string BrowseCheckConnection();
	}
}
