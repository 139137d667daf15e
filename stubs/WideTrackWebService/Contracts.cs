// Stand-in for the WideTrack web service (a SOAP service of the WideTrack server, not on these machines): its
// service contracts, as 041 (Ralvatix.ObjectModel.WebServiceWideTrack) calls them by operation and parameter name
// (Runtime/IWTWebServiceBrowse, Runtime/IWTWebServiceRuntime) and as its metadata import requires them by port type
// (Metadata/WtWebServiceWsdlDocumentImportExtension: IReadService, IRefreshService, IWriteService, IConfigureService,
// IWTWebServiceBrowse, IWTWebServiceRuntime; IMapTags is dropped by the import). The data objects are the server's
// own, 057's Ralvatix.TDS.Tools.WebValue.WTWeb*. The four port types that nothing in the client calls carry the
// read, history, write and browse operations of the two called contracts, each port type in a namespace of its own.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ralvatix.TDS.Tools.WebValue;

namespace WideTrackWebService
{
    [ServiceContract(Namespace = WideTrackService.Namespace)]
    public interface IWTWebServiceBrowse
    {
        [OperationContract]
        int GetRootNode(out WTWebNodeDescriptor rootNode);

        [OperationContract]
        int GetNode(Guid nodeId, string filter, bool isDeepScanning, bool isIncludeTags, out WTWebNodeDescriptor node);

        [OperationContract]
        int GetNodeTags(Guid nodeId, string filter, out WTWebTagDescriptor[] tags);

        [OperationContract]
        int[] GetTagsAttributes(Guid[] tagsIds, out Dictionary<Guid, WTWebTagAttributeDescriptor[]> tagIdsToAttrs);

        [OperationContract]
        WTWebTagVerificationResult[] VerifyTags(Dictionary<Guid, string[]> tagIdsToNodes);

        [OperationContract]
        string CheckConnectionWebServiceBrowse();
    }

    [ServiceContract(Namespace = WideTrackService.Namespace)]
    public interface IWTWebServiceRuntime
    {
        [OperationContract]
        Dictionary<Guid, WTWebTagAttributeValue> ReadSourceData(Guid[] tagIds, bool isRefresh);

        [OperationContract]
        WTWebTagValue[] ReadSourceDataWithAttributes(Dictionary<Guid, string[]> tagIdsToAttrs, bool isRefresh);

        [OperationContract]
        int WriteSourceDataWithAttributes(ref Dictionary<Guid, WTWebTagAttributeValueWrite[]> tagIdsToAttrValues);

        [OperationContract]
        Dictionary<Guid, WTWebTagAttributeValue> ReadSourceDataByInterval(Guid[] tagIds, DateTime start, DateTime end,
            bool isIncludeBounds, int countItems, bool isRefresh);

        [OperationContract]
        WTWebTagValue[] ReadSourceDataWithAttributesByInterval(Dictionary<Guid, string[]> tagIdsToAttrs, DateTime start, DateTime end,
            bool isIncludeBounds, int countItems, bool isRefresh);

        [OperationContract]
        string[] CheckConnectionWebServiceRuntime();
    }

    [ServiceContract(Namespace = WideTrackService.Namespace + "Read")]
    public interface IReadService
    {
        [OperationContract]
        WTWebTagValue[] ReadSourceDataWithAttributes(Dictionary<Guid, string[]> tagIdsToAttrs, bool isRefresh);
    }

    [ServiceContract(Namespace = WideTrackService.Namespace + "Refresh")]
    public interface IRefreshService
    {
        [OperationContract]
        WTWebTagValue[] ReadSourceDataWithAttributesByInterval(Dictionary<Guid, string[]> tagIdsToAttrs, DateTime start, DateTime end,
            bool isIncludeBounds, int countItems, bool isRefresh);
    }

    [ServiceContract(Namespace = WideTrackService.Namespace + "Write")]
    public interface IWriteService
    {
        [OperationContract]
        int WriteSourceDataWithAttributes(ref Dictionary<Guid, WTWebTagAttributeValueWrite[]> tagIdsToAttrValues);
    }

    [ServiceContract(Namespace = WideTrackService.Namespace + "Configure")]
    public interface IConfigureService
    {
        [OperationContract]
        int GetNodeTags(Guid nodeId, string filter, out WTWebTagDescriptor[] tags);
    }

    [ServiceContract(Namespace = WideTrackService.Namespace + "MapTags")]
    public interface IMapTags
    {
        [OperationContract]
        WTWebTagVerificationResult[] VerifyTags(Dictionary<Guid, string[]> tagIdsToNodes);
    }
}
