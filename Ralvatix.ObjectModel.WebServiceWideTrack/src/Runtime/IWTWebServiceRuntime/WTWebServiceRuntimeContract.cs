/*
 * Sends tag read, interval read, attribute write and connection check requests through named
 * operations of a runtime web service contract, and turns the replies into tag value objects. Each
 * public method checks its input, calls a Before method that looks up the named operation in the
 * inherited Operations collection and fills its input parameters, runs it with ExecuteSync, and
 * passes the finished operation to the matching After method. The After method checks that the
 * operation has the expected name and that the reply count matches the request. It then matches
 * every returned tag id to a requested tag and converts the raw values through wrapper objects.
 * Single-tag and single-attribute methods build a one-item request and reuse the multi-item Before
 * and After pair, so each Before must be followed by the After of the same pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Errors;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServiceWideTrack.Types;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Runtime.IWTWebServiceRuntime
{
  #region Контракт //============================================================
  
  /// <summary>
  /// Contract client whose operations come from the base class; every method runs synchronously on
  /// the calling thread, even though the operation type is an async one.
  /// </summary>
  internal class WTWebServiceRuntimeContract
    :
      WebSvcRuntimeContract<IWebSvcRuntimeOperationAsync>,
      IWTWebServiceRuntimeContract
   
    #endregion Контракт //=========================================================

  {
    #region Поля и константы //===================================================
  
    /// <summary>
    /// These strings must equal the operation names in the contract descriptor, because the Before
    /// methods look operations up by them. Each singular attribute name maps to the same service
    /// operation as its plural form.
    /// </summary>
    internal const string
      ReadSourceDataOperation                 = "ReadSourceData",
      ReadSourceDataWithAttributesOperation   = "ReadSourceDataWithAttributes",
      ReadSourceDataWithAttributeOperation    = "ReadSourceDataWithAttributes",
      WriteSourceDataOperation                = "WriteSourceData",
      WriteSourceDataWithAttributesOperation  = "WriteSourceDataWithAttributes",
      WriteSourceDataWithAttributeOperation   = "WriteSourceDataWithAttributes",

      ReadSourceDataByIntervalOperation                 = "ReadSourceDataByInterval",
      ReadSourceDataWithAttributesByIntervalOperation   = "ReadSourceDataWithAttributesByInterval",
      ReadSourceDataWithAttributeByIntervalOperation    = "ReadSourceDataWithAttributesByInterval"
      ;
    /// <summary>
    /// Name of the service operation that the connection check runs; it takes no input parameters.
    /// </summary>
    internal const string CheckConnectionOperation = "CheckConnectionWebServiceRuntime";
  
    #endregion Поля и константы //=================================================
  
    #region Свойства //============================================================
  
    /// <summary>
    /// Casts the inherited RuntimeEndpoint, so it throws InvalidCastException when the endpoint is
    /// of another type.
    /// </summary>
    private WTWebServiceRuntimeEndpointAsync WtRuntimeEndpoint
    { get { return ((WTWebServiceRuntimeEndpointAsync)RuntimeEndpoint); } }
  
    #endregion Свойства //=========================================================
  
    #region Конструктор //=========================================================
  
    /// <summary>
    /// The factory wraps each operation descriptor in a WebSvcRuntimeOperationAsync bound to this
    /// endpoint. The After methods cast operations back to that type to read TransactionId for
    /// tracing, so those casts depend on this factory.
    /// </summary>
    public WTWebServiceRuntimeContract(WebSvcRuntimeEndpoint endpoint, IWebSvcContract descriptor)
      : base(endpoint, descriptor, o => new WebSvcRuntimeOperationAsync(o, endpoint))
    { }
  
    #endregion Конструктор //======================================================
  
    #region Методы //==============================================================

    /// <summary>
    /// Errors come back two ways: through ExecuteSync's out parameter, or as exceptions from the
    /// Before and After steps. Both are held in error and thrown after the try block. If
    /// ExecuteSync returns false without setting an error, the empty array is returned.
    /// </summary>
    public string[] RuntimeCheckConnection()
    {
      var result = new string[0];
      Exception error = null;
      try
      {
        var op = BeforeRuntimeCheckConnection();
        if (op.ExecuteSync(out error))
          result = AfterRuntimeCheckConnection(op);
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }

    /// <summary>
    /// A null or empty tag array returns an empty array without calling the service. Otherwise the
    /// result holds one value per requested tag, in the order the service dictionary enumerates
    /// them.
    /// </summary>
    public WtTagValue[] ReadSourceData(WtTagItem[] tags, bool isRefresh)
    {
      var result = new WtTagValue[0];
      if (tags == null || tags.Length == 0)
        return result;

      Exception error = null;

      try
      {
        var op = BeforeReadSourceData(tags, isRefresh);
        if (op.ExecuteSync(out error))
          result = AfterReadSourceData(op, tags);
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }
  
    /// <summary>
    /// The dictionary keys are passed on as an array so that AfterReadSourceDataWithAttributes can
    /// check the reply count and match returned tag ids against them.
    /// </summary>
    public WtTagValues[] ReadSourceDataWithAttributes(IDictionary<WtTagItem, string[]> tagsToAttrs, bool isRefresh)
    {
      var result = new WtTagValues[0];
      if (tagsToAttrs == null || tagsToAttrs.Count == 0)
        return result;

      Exception error = null;

      try
      {
        var op = BeforeReadSourceDataWithAttributes(tagsToAttrs, isRefresh);
        if (op.ExecuteSync(out error))
          result = AfterReadSourceDataWithAttributes(op, tagsToAttrs.Keys.ToArray());
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }

    /// <summary>
    /// Returns null when the tag or attribute is missing. It also returns null when the reply's
    /// first attribute has a different name, so null does not always mean the request failed.
    /// </summary>
    public WtTagValue ReadSourceDataWithAttribute(WtTagItem tag, string attribute, bool isRefresh)
    {
      if (tag == null || string.IsNullOrEmpty(attribute))
        return null;
      WtTagValue result = null;

      Exception error = null;

      try
      {
        var op = BeforeReadSourceDataWithAttribute(tag, attribute, isRefresh);
        if (op.ExecuteSync(out error))
          result = AfterReadSourceDataWithAttribute(op, tag, attribute);
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }
  
    /// <summary>
    /// Returns 0 for empty input without a call and -1 when ExecuteSync fails without an error;
    /// otherwise it returns the service's integer result. Per-attribute error codes are written
    /// into the objects of the passed array.
    /// </summary>
    public int WriteSourceDataWithAttributes(ref WtTagValues[] tagsToAttrsValues)
    {
      if (tagsToAttrsValues == null || tagsToAttrsValues.Length == 0)
        return 0;
      var result = -1;

      Exception error = null;

      try
      {
        var op = BeforeWriteSourceDataWithAttributes(ref tagsToAttrsValues);
        if (op.ExecuteSync(out error))
          result = AfterWriteSourceDataWithAttributes(op, ref tagsToAttrsValues);
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }

    /// <summary>
    /// Returns 0 for null input. On a call that succeeds overall, the result is replaced by the
    /// single attribute's own error code, so a rejected attribute still shows up in the return
    /// value.
    /// </summary>
    public int WriteSourceDataWithAttribute(ref WtTagValue tagToAttrValue)
    {
      if (tagToAttrValue == null)
        return 0;
      var result = -1;

      Exception error = null;

      try
      {
        var op = BeforeWriteSourceDataWithAttribute(ref tagToAttrValue);
        if (op.ExecuteSync(out error))
          result = AfterWriteSourceDataWithAttribute(op, ref tagToAttrValue);
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }

    /// <summary>
    /// Has the same flow as ReadSourceData, plus the interval bounds, the bound inclusion flag and
    /// the item count. These are passed to the service unchanged, with no checks here, for example
    /// on start being before end.
    /// </summary>
    public WtTagValue[] ReadSourceDataByInterval(WtTagItem[] tags,
      DateTime start, DateTime end,
      bool isIncludeBounds, int countItems,
      bool isRefresh)
    {
      var result = new WtTagValue[0];
      if (tags == null || tags.Length == 0)
        return result;

      Exception error = null;

      try
      {
        var op = BeforeReadSourceDataByInterval(tags, start, end, isIncludeBounds, countItems, isRefresh);
        if (op.ExecuteSync(out error))
          result = AfterReadSourceDataByInterval(op, tags);
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }
  
    /// <summary>
    /// Has the same flow as ReadSourceDataWithAttributes, with the interval arguments passed on
    /// unchanged.
    /// </summary>
    public WtTagValues[] ReadSourceDataWithAttributesByInterval(IDictionary<WtTagItem, string[]> tagsToAttrs,
      DateTime start, DateTime end,
      bool isIncludeBounds, int countItems,
      bool isRefresh)
    {
      var result = new WtTagValues[0];
      if (tagsToAttrs == null || tagsToAttrs.Count == 0)
        return result;

      Exception error = null;

      try
      {
        var op = BeforeReadSourceDataWithAttributesByInterval(tagsToAttrs, start, end, isIncludeBounds, countItems, isRefresh);
        if (op.ExecuteSync(out error))
          result = AfterReadSourceDataWithAttributesByInterval(op, tagsToAttrs.Keys.ToArray());
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }

    /// <summary>
    /// Has the same null rules as ReadSourceDataWithAttribute; it goes through the single-attribute
    /// interval Before and After pair.
    /// </summary>
    public WtTagValue ReadSourceDataWithAttributeByInterval(WtTagItem tag, string attribute,
      DateTime start, DateTime end,
      bool isIncludeBounds, int countItems,
      bool isRefresh)
    {
      if (tag == null || string.IsNullOrEmpty(attribute))
        return null;
      WtTagValue result = null;

      Exception error = null;

      try
      {
        var op = BeforeReadSourceDataWithAttributeByInterval(tag, attribute, start, end, isIncludeBounds, countItems, isRefresh);
        if (op.ExecuteSync(out error))
          result = AfterReadSourceDataWithAttributeByInterval(op, tag, attribute);
      }
      catch (Exception err)
      {
        error = err;
      }
      if (error != null)
        throw error;
      return result;
    }

    #endregion Методы //===========================================================
  
    #region internal методы //=====================================================
  
    /// <summary>
    /// The (object) cast forces a reference null check whatever == overloads the operation type may
    /// have. A missing operation means the descriptor lacks this name.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeReadSourceData(WtTagItem[] tags, bool isRefresh)
    {
      var op = Operations[ReadSourceDataOperation];
      if ((object)op == null)
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationNameOnContract,
          FullName, ReadSourceDataOperation
          ));
      // Only the ids are sent. A null element in tags throws NullReferenceException here, and the
      // parameter keys must match the descriptor's parameter names.
      var tagIds = new List<Guid>(tags.Select(e => e.Id));
      op.Parameters.Input["tagIds"].Value = tagIds.ToArray();
      op.Parameters.Input["isRefresh"].Value = isRefresh;
      return op;
    }

    /// <summary>
    /// The reply is a dictionary keyed by tag Guid. Because its keys are unique, a request with the
    /// same tag id twice always fails the count check: two tags against one entry gives
    /// InvalidWtTagsCount with 2 and 1.
    /// </summary>
    internal WtTagValue[] AfterReadSourceData(IWebSvcRuntimeOperationAsync operation, WtTagItem[] tags)
    {
      if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, ReadSourceDataOperation))
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationOnContract,
          operation.NativeName, ReadSourceDataOperation, FullName
          ));
      var result = new WtTagValue[0];

      // A reply that is not an IDictionary counts as zero and is reported as a count mismatch
      // rather than thrown as a cast error.
      var sourceResult = operation.Parameters.Return.Value as IDictionary;
      var sourceResultCount = sourceResult == null ? 0 : WtTypeConverterHelper.GetCountCollection(sourceResult);
      // For example, three tags requested and two entries returned throws with the counts 3 and 2;
      // the error is traced before it is thrown.
      if (sourceResult == null || tags.Length != sourceResultCount)
      {
        var error = new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidWtTagsCount,
          ReadSourceDataOperation, tags.Length, sourceResultCount
          ));
        WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
        throw error;
      }

      var _resultList = new List<WtTagValue>(tags.Length);
      // One wrapper is reused for every entry: setting SourceObject then calling BuildInnerType
      // converts the current raw value.
      var _wtAttrValWrapper = new WTWebTagAttributeValueWrapper(null);
      foreach (DictionaryEntry srcItem in sourceResult)
      {
        var _wtTagId = (Guid)srcItem.Key;
        // Every returned key must belong to a requested tag; an unknown id is formatted with
        // braces ("B") in the error text.
        var _wtItem = tags.FirstOrDefault(i => i.Id == _wtTagId);
        if (_wtItem == null)
        {
          var error = new WebSvcException(
            StringUtilities.FormatString(Strings.UnknownWtTagIdOnOperation,
            _wtTagId.ToString("B"), ReadSourceDataOperation
            ));
          WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
          throw error;
        }
  
        WtTagValue _wtItemValue;
        _wtAttrValWrapper.SourceObject = srcItem.Value;
        _wtItemValue = new WtTagValue(_wtItem, _wtAttrValWrapper.BuildInnerType());
        
        // Traces any attribute error on the converted value, using this method's name and the
        // operation's transaction id; the value is still added to the result.
        WtWebSvcTraceDataHelper.TraceWtTagAttributeError(_wtItemValue, System.Reflection.MethodBase.GetCurrentMethod().Name, ((WebSvcRuntimeOperationAsync)operation).TransactionId);
  
        _resultList.Add(_wtItemValue);
      }
      
      return _resultList.ToArray();
    }

    /// <summary>
    /// Uses the same lookup as BeforeReadSourceData, but sends a map from tag id to attribute
    /// names.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeReadSourceDataWithAttributes(IDictionary<WtTagItem, string[]> tagsToAttrs, bool isRefresh)
    {
      var op = Operations[ReadSourceDataWithAttributesOperation];
      if ((object)op == null)
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationNameOnContract,
          FullName, ReadSourceDataWithAttributesOperation
          ));

      // A null attribute array is sent as an empty array. Two different tag items with the same Id
      // make ToDictionary throw ArgumentException.
      var srcParameter = tagsToAttrs.ToDictionary(k => k.Key.Id, v => v.Value ?? new string[0]);

      op.Parameters.Input["tagIdsToAttrs"].Value = srcParameter;
      op.Parameters.Input["isRefresh"].Value = isRefresh;
      return op;
    }

    /// <summary>
    /// Here the reply is a sequence of raw tag value objects rather than a dictionary, so the tag
    /// id comes from each converted item.
    /// </summary>
    internal WtTagValues[] AfterReadSourceDataWithAttributes(IWebSvcRuntimeOperationAsync operation, WtTagItem[] tags)
    {
      if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, ReadSourceDataWithAttributesOperation))
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationOnContract,
          operation.NativeName, ReadSourceDataWithAttributesOperation, FullName
          ));
      var result = new WtTagValues[0];

      // Anything that is not IEnumerable counts as zero items and fails the count check.
      var sourceResult = operation.Parameters.Return.Value as IEnumerable;
      var sourceResultCount = sourceResult == null ? 0 : WtTypeConverterHelper.GetCountArray(sourceResult);
      if (sourceResult == null || tags.Length != sourceResultCount)
      {
        var error = new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidWtTagsCount,
          ReadSourceDataWithAttributesOperation, tags.Length, sourceResultCount
          ));
        WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
        throw error;
      }
      var _resultList = new List<WtTagValues>(tags.Length);
      var _wtTagsValuesWrapper = new WTWebTagValueWrapper(null);
      foreach (var srcItem in sourceResult)
      {
        _wtTagsValuesWrapper.SourceObject = srcItem;
        // Converts the current element by reusing the same wrapper; the result carries its own
        // TagId and attribute values.
        var _innerResult = _wtTagsValuesWrapper.BuildInnerType();
        // The trace runs before the id check, so an item with an unknown tag is traced and then
        // rejected.
        WtWebSvcTraceDataHelper.TraceWtTagError(_innerResult, System.Reflection.MethodBase.GetCurrentMethod().Name, ((WebSvcRuntimeOperationAsync)operation).TransactionId);

        var _wtTag = tags.FirstOrDefault(i => i.Id == _innerResult.TagId);
        if (_wtTag == null)
        {
          var error = new WebSvcException(
            StringUtilities.FormatString(Strings.UnknownWtTagIdOnOperation,
            _innerResult.TagId.ToString("B"), ReadSourceDataWithAttributesOperation
            ));
          WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
          throw error;
        }
        
        // The converted item is added as built and is not linked to the matching request tag
        // object; the output order follows the service array.
        _resultList.Add(_innerResult);
      }
      
      return _resultList.ToArray();
    }

    /// <summary>
    /// Builds a one-entry map so the plural operation reads just this attribute.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeReadSourceDataWithAttribute(WtTagItem tag, string attribute, bool isRefresh)
    {
      var tagsToAttrs = new Dictionary<WtTagItem, string[]>(1) { { tag, new[] { attribute } } };

      return BeforeReadSourceDataWithAttributes(tagsToAttrs, isRefresh);
    }

    /// <summary>
    /// Only the first attribute of the first result is used. It must match the requested name
    /// exactly, because the InvariantCulture comparison is case-sensitive, or the method returns
    /// null.
    /// </summary>
    internal WtTagValue AfterReadSourceDataWithAttribute(IWebSvcRuntimeOperationAsync operation, WtTagItem tag, string attribute)
    {
      var groupValue = AfterReadSourceDataWithAttributes(operation, new[] { tag });
      WtTagValue result = null;
      if ((groupValue.Length != 0) && (groupValue[0].AttributesValues != null)
          && (groupValue[0].AttributesValues.Count > 0))
      {
        var attrVal = groupValue[0].AttributesValues[0];
        if (string.Equals(attrVal.Name, attribute, StringComparison.InvariantCulture))
          result = new WtTagValue(tag, attrVal);
      }
      return result; ;
    }

    /// <summary>
    /// Same lookup as BeforeReadSourceData; the five extra interval and refresh inputs must exist
    /// in the descriptor under these exact names.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeReadSourceDataByInterval(WtTagItem[] tags,
      DateTime start, DateTime end,
      bool isIncludeBounds, int countItems,
      bool isRefresh)
    {
      var op = Operations[ReadSourceDataByIntervalOperation];
      if ((object)op == null)
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationNameOnContract,
          FullName, ReadSourceDataByIntervalOperation
          ));
      var tagIds = new List<Guid>(tags.Select(e => e.Id));
      op.Parameters.Input["tagIds"].Value = tagIds.ToArray();
      op.Parameters.Input["start"].Value = start;
      op.Parameters.Input["end"].Value = end;
      op.Parameters.Input["isIncludeBounds"].Value = isIncludeBounds;
      op.Parameters.Input["countItems"].Value = countItems;
      op.Parameters.Input["isRefresh"].Value = isRefresh;
      return op;
    }

    /// <summary>
    /// Validates and converts the reply the same way as AfterReadSourceData: a Guid-keyed
    /// dictionary whose count must equal the tag count, with each key matched to a requested tag.
    /// </summary>
    internal WtTagValue[] AfterReadSourceDataByInterval(IWebSvcRuntimeOperationAsync operation, WtTagItem[] tags)
    {
      if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, ReadSourceDataByIntervalOperation))
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationOnContract,
          operation.NativeName, ReadSourceDataByIntervalOperation, FullName
          ));
      var result = new WtTagValue[0];

      var sourceResult = operation.Parameters.Return.Value as IDictionary;
      var sourceResultCount = sourceResult == null ? 0 : WtTypeConverterHelper.GetCountCollection(sourceResult);
      if (sourceResult == null || tags.Length != sourceResultCount)
      {
        var error = new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidWtTagsCount,
          ReadSourceDataByIntervalOperation, tags.Length, sourceResultCount
          ));
        WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
        throw error;
      }

      var _resultList = new List<WtTagValue>(tags.Length);
      var _wtAttrValWrapper = new WTWebTagAttributeValueWrapper(null);
      foreach (DictionaryEntry srcItem in sourceResult)
      {
        var _wtTagId = (Guid)srcItem.Key;
        var _wtItem = tags.FirstOrDefault(i => i.Id == _wtTagId);
        if (_wtItem == null)
        {
          var error = new WebSvcException(
            StringUtilities.FormatString(Strings.UnknownWtTagIdOnOperation,
            _wtTagId.ToString("B"), ReadSourceDataByIntervalOperation
            ));
          WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
          throw error;
        }
  
        WtTagValue _wtItemValue;
        _wtAttrValWrapper.SourceObject = srcItem.Value;
        _wtItemValue = new WtTagValue(_wtItem, _wtAttrValWrapper.BuildInnerType());
        
        WtWebSvcTraceDataHelper.TraceWtTagAttributeError(_wtItemValue, System.Reflection.MethodBase.GetCurrentMethod().Name, ((WebSvcRuntimeOperationAsync)operation).TransactionId);
  
        _resultList.Add(_wtItemValue);
      }
      
      return _resultList.ToArray();
    }

    /// <summary>
    /// Builds the id-to-attributes map the same way as BeforeReadSourceDataWithAttributes and adds
    /// the interval inputs.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeReadSourceDataWithAttributesByInterval(IDictionary<WtTagItem, string[]> tagsToAttrs,
      DateTime start, DateTime end,
      bool isIncludeBounds, int countItems,
      bool isRefresh)
    {
      var op = Operations[ReadSourceDataWithAttributesByIntervalOperation];
      if ((object)op == null)
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationNameOnContract,
          FullName, ReadSourceDataWithAttributesByIntervalOperation
          ));

      // A null attribute array becomes an empty one, and duplicate tag ids throw ArgumentException
      // from ToDictionary.
      var srcParameter = tagsToAttrs.ToDictionary(k => k.Key.Id, v => v.Value ?? new string[0]);

      op.Parameters.Input["tagIdsToAttrs"].Value = srcParameter;
      op.Parameters.Input["start"].Value = start;
      op.Parameters.Input["end"].Value = end;
      op.Parameters.Input["isIncludeBounds"].Value = isIncludeBounds;
      op.Parameters.Input["countItems"].Value = countItems;
      op.Parameters.Input["isRefresh"].Value = isRefresh;
      return op;
    }

    /// <summary>
    /// Validates and converts the same way as AfterReadSourceDataWithAttributes: a sequence of raw
    /// tag values whose count must equal the tag count.
    /// </summary>
    internal WtTagValues[] AfterReadSourceDataWithAttributesByInterval(IWebSvcRuntimeOperationAsync operation, WtTagItem[] tags)
    {
      if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, ReadSourceDataWithAttributesByIntervalOperation))
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationOnContract,
          operation.NativeName, ReadSourceDataWithAttributesByIntervalOperation, FullName
          ));
      var result = new WtTagValues[0];

      var sourceResult = operation.Parameters.Return.Value as IEnumerable;
      var sourceResultCount = sourceResult == null ? 0 : WtTypeConverterHelper.GetCountArray(sourceResult);
      if (sourceResult == null || tags.Length != sourceResultCount)
      {
        var error = new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidWtTagsCount,
          ReadSourceDataWithAttributesByIntervalOperation, tags.Length, sourceResultCount
          ));
        WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
        throw error;
      }
      var _resultList = new List<WtTagValues>(tags.Length);
      var _wtTagsValuesWrapper = new WTWebTagValueWrapper(null);
      foreach (var srcItem in sourceResult)
      {
        _wtTagsValuesWrapper.SourceObject = srcItem;
        var _innerResult = _wtTagsValuesWrapper.BuildInnerType();
        WtWebSvcTraceDataHelper.TraceWtTagError(_innerResult, System.Reflection.MethodBase.GetCurrentMethod().Name, ((WebSvcRuntimeOperationAsync)operation).TransactionId);

        var _wtTag = tags.FirstOrDefault(i => i.Id == _innerResult.TagId);
        if (_wtTag == null)
        {
          var error = new WebSvcException(
            StringUtilities.FormatString(Strings.UnknownWtTagIdOnOperation,
            _innerResult.TagId.ToString("B"), ReadSourceDataWithAttributesByIntervalOperation
            ));
          WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
          throw error;
        }
        
        _resultList.Add(_innerResult);
      }
      
      return _resultList.ToArray();
    }
  
      /// <summary>
      /// Wraps the single tag and attribute in a one-entry map and reuses the plural interval
      /// Before step.
      /// </summary>
      internal IWebSvcRuntimeOperationAsync BeforeReadSourceDataWithAttributeByInterval(WtTagItem tag, string attribute,
          DateTime start, DateTime end,
          bool isIncludeBounds, int countItems,
          bool isRefresh)
    {
           var tagsToAttrs = new Dictionary<WtTagItem, string[]>(1) { { tag, new[] { attribute } } };

      return BeforeReadSourceDataWithAttributesByInterval(tagsToAttrs, start, end, isIncludeBounds, countItems, isRefresh);
    }

    /// <summary>
    /// Takes the first attribute of the first result and returns null unless its name matches the
    /// requested attribute exactly.
    /// </summary>
    internal WtTagValue AfterReadSourceDataWithAttributeByInterval(IWebSvcRuntimeOperationAsync operation, WtTagItem tag, string attribute)
    {
      var groupValue = AfterReadSourceDataWithAttributesByInterval(operation, new[] { tag });
      WtTagValue result = null;
      if ((groupValue.Length != 0) && (groupValue[0].AttributesValues != null)
          && (groupValue[0].AttributesValues.Count > 0))
      {
        var attrVal = groupValue[0].AttributesValues[0];
        if (string.Equals(attrVal.Name, attribute, StringComparison.InvariantCulture))
          result = new WtTagValue(tag, attrVal);
      }
      return result; ;
    }
    
    /// <summary>
    /// Builds the write argument as a Dictionary of Guid to an array of the service's write type.
    /// Both types are resolved at run time from qualified names given by the runtime service, so
    /// the dictionary matches the service proxy's own types.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeWriteSourceDataWithAttributes(ref WtTagValues[] tagsToAttrsValues)
    {
      var op = Operations[WriteSourceDataWithAttributesOperation];
      if ((object)op == null)
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationNameOnContract,
          FullName, WriteSourceDataWithAttributesOperation
          ));
      
      var wtAttrValWrType = WtTypeConverterHelper.CreateType(
        RuntimeEndpoint.RuntimeService.GetManagerServiceTypeQualifiedName("WTWebTagAttributeValueWrite"));
      var wtAttrValWrArrType = WtTypeConverterHelper.CreateType(
        RuntimeEndpoint.RuntimeService.GetManagerServiceTypeQualifiedName("WTWebTagAttributeValueWrite[]"));

      // The capacity is the number of tags. Duplicate TagIds make the Add call below throw
      // ArgumentException.
      var srcParameter = (IDictionary)WtTypeConverterHelper.CreateGenericTypeInstance(
        typeof(Dictionary<,>),
        new[] { typeof(Guid), wtAttrValWrArrType },
        tagsToAttrsValues.Length);
  
      var _wtAttrValWrWrapper = new WTWebTagAttributeValueWriteWrapper((object)null);
      foreach (var _wtItem in tagsToAttrsValues)
      {
        var _attrsList = _wtItem.AttributesValues;
        // Each tag must carry a non-null attribute list; otherwise WrongParametersOnOperation is
        // thrown before anything is sent.
        if (_attrsList == null)
          throw new WebSvcException(
            StringUtilities.FormatString(Strings.WrongParametersOnOperation,
            WriteSourceDataWithAttributesOperation, FullName
            ));
        
        var wtAttrValWrArr = WtTypeConverterHelper.CreateTypeInstance(wtAttrValWrArrType, _attrsList.Count);
  
        var _arrayIndex = 0;
        foreach (var attrItem in _attrsList)
        {
          var _attrValValues = attrItem.Values;
          // Each attribute needs at least one value, and only Values[0] is sent; any further
          // values are ignored.
          if (_attrValValues == null || _attrValValues.Count == 0)
            throw new WebSvcException(
              StringUtilities.FormatString(Strings.WrongParametersOnOperation,
              WriteSourceDataWithAttributesOperation, FullName
              ));

          // The wrapper is reused. Its name and value are set for each attribute, and
          // BuildOuterType produces the service object that is stored at the next array index.
          _wtAttrValWrWrapper.NameInner = attrItem.Name;
          _wtAttrValWrWrapper.ValueInnerAsAttributeValue = _attrValValues[0];
          WtTypeConverterHelper.WriteItemArray(wtAttrValWrArr, _arrayIndex++, 
            _wtAttrValWrWrapper.BuildOuterType(wtAttrValWrType));
        }
        srcParameter.Add(_wtItem.TagId, wtAttrValWrArr);
      }

      op.Parameters.Input["tagIdsToAttrValues"].Value = srcParameter;
      return op;
    }
    
    /// <summary>
    /// The integer return value is read first. The per-attribute results come from the output
    /// parameter of the same name as the input, and are mapped by tag id to arrays of write
    /// results.
    /// </summary>
    internal int AfterWriteSourceDataWithAttributes(IWebSvcRuntimeOperationAsync operation, ref WtTagValues[] tagsToAttrsValues)
    {
      if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, WriteSourceDataWithAttributesOperation))
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationOnContract,
          operation.NativeName, WriteSourceDataWithAttributesOperation, FullName
          ));
      // This cast throws InvalidCastException if the return value is null or not a boxed int.
      var result = (int) operation.Parameters.Return.Value;
      
      var sourceResult = operation.Parameters.Output["tagIdsToAttrValues"].Value as IDictionary;
      var sourceResultCount = sourceResult == null ? 0 : WtTypeConverterHelper.GetCountCollection(sourceResult);
      // For example, writing to two tags and getting one entry back throws InvalidWtTagsCount with
      // the counts 2 and 1.
      if (sourceResult == null || tagsToAttrsValues.Length != sourceResultCount)
      {
        var error = new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidWtTagsCount,
          WriteSourceDataWithAttributesOperation, tagsToAttrsValues.Length, sourceResultCount
          ));
        WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
        throw error;
      }
      
      var _wtAttrValWrWrapper = new WTWebTagAttributeValueWriteWrapper((object)null);
      foreach (DictionaryEntry srcItem in (IDictionary)sourceResult)
      {
        var _wtTagId = (Guid)srcItem.Key;
        WtTagValues _wtItem;
        var _innerAttrArray = ((IEnumerable)srcItem.Value);
        IList<WtTagAttributeValue> _wtAttribute;
        var _innerAttrCount = _innerAttrArray == null ? 0 : WtTypeConverterHelper.GetCountArray(_innerAttrArray);
  
        // Matching is by TagId against the caller's array, so the codes are written into the
        // caller's own WtTagValues objects.
        _wtItem = tagsToAttrsValues.FirstOrDefault(i => i.TagId == _wtTagId);
        if (_wtItem == null)
        {
          var error = new WebSvcException(
            StringUtilities.FormatString(Strings.UnknownWtTagIdOnOperation,
            _wtTagId.ToString("B"), WriteSourceDataWithAttributesOperation
            ));
          WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
          throw error;
        }
  
        _wtAttribute = _wtItem.AttributesValues;
        // The number of attribute results for a tag must equal the number of attributes sent for
        // it; the error message names the tag and both counts.
        if (_innerAttrArray == null || _wtAttribute.Count != _innerAttrCount)
        {
          var error = new WebSvcException(
            StringUtilities.FormatString(Strings.InvalidWtAttrsCount,
            _wtItem.Tag.TagName, _wtItem.TagId.ToString("B"), WriteSourceDataWithAttributesOperation,
            _wtAttribute.Count, _innerAttrCount
            ));
          WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
          throw error;
        }
  
        foreach (var attrValResult in ((IEnumerable)_innerAttrArray))
        {
          _wtAttrValWrWrapper.SourceObject = attrValResult;
          // Results are matched to the sent attributes by exact name; a name that was not sent
          // throws.
          var attr = _wtAttribute.FirstOrDefault(i => i.Name == _wtAttrValWrWrapper.NameOuter);
          if (attr == null)
          {
            var error = new WebSvcException(
              StringUtilities.FormatString(Strings.UnknownWtAttrNameOnOperation,
              _wtAttrValWrWrapper.NameOuter, _wtItem.Tag.TagName, _wtItem.TagId.ToString("B"), WriteSourceDataWithAttributesOperation
              ));
            WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
            throw error;
          }
          
          // The attribute always takes the returned code. The tag takes only nonzero codes and is
          // never reset, so with attributes A=0 and B=5 the tag ends with 5, and a later nonzero
          // code overwrites an earlier one.
          attr.ErrorCode = _wtAttrValWrWrapper.ErrorCodeOuter;
          if (attr.ErrorCode != 0)
            _wtItem.ErrorCode = attr.ErrorCode;
        }

        // Traces once per tag, after all of its attribute codes are applied.
        WtWebSvcTraceDataHelper.TraceWtTagError(_wtItem, System.Reflection.MethodBase.GetCurrentMethod().Name, 
          ((WebSvcRuntimeOperationAsync)operation).TransactionId);
      }
      
      return result;
    }
    
    /// <summary>
    /// Wraps the single attribute object, not a copy, in a one-item WtTagValues whose tag error
    /// code starts at 0.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeWriteSourceDataWithAttribute(ref WtTagValue tagToAttrValue)
    {
      var values = new WtTagValues[1];
      values[0] = new WtTagValues(tagToAttrValue.TagId, 0,
        new List<WtTagAttributeValue> (1) { tagToAttrValue.AttributeValues });
      return BeforeWriteSourceDataWithAttributes(ref values);
    }

    /// <summary>
    /// Rebuilds the same one-item wrapper around the caller's attribute object, so the plural After
    /// step writes the error code back into the caller's attribute. The tag id and attribute name
    /// must match what the Before step sent.
    /// </summary>
    internal int AfterWriteSourceDataWithAttribute(IWebSvcRuntimeOperationAsync operation, ref WtTagValue tagToAttrValue)
    {
      var values = new WtTagValues[1];
      var attr = tagToAttrValue.AttributeValues;
      values[0] = new WtTagValues(tagToAttrValue.TagId, 0,
        new List<WtTagAttributeValue> (1) { attr });

      var result = AfterWriteSourceDataWithAttributes(operation, ref values);
      // When the overall result counts as a success, it is replaced by the attribute's own code,
      // so the caller sees attribute-level failures too.
      if (WtWebSvcErrors.Instance.IsSucceeded(result))
        result = attr.ErrorCode;
      return result;
    }

    /// <summary>
    /// Only checks that the operation exists; the connection check sends no parameters.
    /// </summary>
    internal IWebSvcRuntimeOperationAsync BeforeRuntimeCheckConnection()
    {
      var op = Operations[CheckConnectionOperation];
      if ((object)op == null)
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationNameOnContract,
          FullName, CheckConnectionOperation
          ));
      return op;
    }

    /// <summary>
    /// Returns the service's string array. The 'as' cast yields null if the return value is of any
    /// other type, so the public method can return null.
    /// </summary>
    internal string[] AfterRuntimeCheckConnection(IWebSvcRuntimeOperationAsync operation)
    {
      if (!WtWebSvcAsyncCallback.IsOperationEquals(operation, CheckConnectionOperation))
        throw new WebSvcException(
          StringUtilities.FormatString(Strings.InvalidOperationOnContract,
          operation.NativeName, CheckConnectionOperation, FullName
          ));
      return operation.Parameters.Return.Value as string[];
    }

    #endregion internal методы //==================================================
  }
}
