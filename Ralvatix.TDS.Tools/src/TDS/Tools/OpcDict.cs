/*
 * Central set of names and integer codes so that callers do not repeat literals. Every string
 * constant's value is identical to its identifier. The integer constants are grouped by the
 * operation or callback interface named in their identifiers, and all of their values are
 * distinct. Because these are const, each literal is copied into every compiled caller.
 */
namespace Ralvatix.TDS.Tools
{
  public class OpcDict
  {
    /// <summary>
    /// Changing one of these values affects another assembly only after that assembly is rebuilt.
    /// </summary>
    public const string UserID = "UserID";
    public const string Settings = "Settings";
    public const string Query = "Query";
    public const string Response = "Response";
    public const string OPCServers = "OPCServers";
    public const string OPCServer = "OPCServer";
    public const string OPCTags = "OPCTags";
    public const string OPCTag = "OPCTag";
    public const string OPCAttributes = "OPCAttributes";
    public const string OPCAttribute = "OPCAttribute";
    public const string ValueType = "ValueType";
    public const string ID = "ID";
    public const string ComputerName = "ComputerName";
    public const string Name = "Name";
    public const string UserName = "UserName";
    public const string Count = "Count";
    public const string RerunPeriod = "RerunPeriod";
    public const string AmountOfTry = "AmountOfTry";
    public const string TryPeriod = "TryPeriod";
    public const string Error = "Error";
    public const string Code = "Code";
    public const string ValueExchangePeriod = "ValueExchangePeriod";
    public const string ValueAperture = "ValueAperture";
    public const string AsyncExchangeMode = "AsyncExchangeMode";
    public const string AttributesExcahngePeriod = "AttributesExcahngePeriod";
    public const string ValuesPeriod = "ValuesPeriod";
    public const string ValuesAperture = "ValuesAperture";
    public const string ExchangeMode = "ExchangeMode";
    public const string AttributesPeriod = "AttributesPeriod";
    public const string TimeCorrection = "TimeCorrection";
    public const string ConvertFromLocalToUtc = "ConvertFromLocalToUtc";

    /// <summary>
    /// Keys describing an individual OPC item and its server.
    /// </summary>
    public const string ProgramId = "ProgramId";
    public const string FullId = "FullId";
    public const string AccessPath = "AccessPath";
    public const string ItemId = "ItemId";
    public const string RequestedDataType = "RequestedDataType";
    public const string LangId = "LangId";
    public const string AccessRights = "AccessRights";
    public const string CanonicalDataType = "CanonicalDataType";
    public const string ErrorCode = "ErrorCode";
    public const string ServerId = "ServerId";
    public const string SourceRead = "SourceRead";
    public const string ReInitTagPeriod = "ReInitTagPeriod";

    /// <summary>
    /// Keys for tag identity and for whether a new Guid is assigned.
    /// </summary>
    public const string TagID = "TagID";
    public const string SetNewGuid = "SetNewGuid";
    
    /// <summary>
    /// Flags for access direction and trend recording.
    /// </summary>
    public const string Readable = "Readable";
    public const string Writable = "Writable";
    public const string TrendByChangeValue = "TrendByChangeValue";

    /// <summary>
    /// Integer codes for server browsing requests.
    /// </summary>
    public const int GetServerItems = 2;
    public const int GetServerItemProperties = 3;


    //////////////////////////////////////////////////////////////
    // Interface ISelectOPCServerCallback / ISelectOPCTagsCallback
    //////////////////////////////////////////////////////////////

    public const int ISelectOPCTagsCallback_GetAccessPaths = 6;
    /// <summary>
    /// Codes for the tag-selection callback; they continue the numbering from 6 upward.
    /// </summary>
    public const int ISelectOPCTagsCallback_GetBranches = 7;
    public const int ISelectOPCTagsCallback_GetTags = 8;
    public const int ISelectOPCTagsCallback_VerifyTags = 9;

    /// <summary>
    /// Code for the server-selection callback.
    /// </summary>
    public const int ISelectOPCServerCallback_GetServerNames = 10;
  }
}
