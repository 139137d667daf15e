/*
 * Three operations, each overloaded by how the object is addressed. ReadRaw reads points,
 * GetLatestPointValue gets the newest value, and Append or AppendRange writes. The object is given
 * by Guid id, by info path string, or left out so only the client is passed. GetHistorySyncUpdate
 * has only the id and path forms.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces
{
  /// <summary>
  /// The history helper that the trend manager installs behind HistoricalServiceHelper.
  /// </summary>
  public interface IHistoricalServiceHelper
  {
    /// <summary>
    /// In these overloads includeBounds comes before count, the reverse of the order in
    /// IHistorySyncReader's ReadRaw.
    /// </summary>
    AttributeValue[] ReadRaw(object client, Guid objectId, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count);
    AttributeValue[] ReadRaw(object client, string infoPath, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count);
    AttributeValue[] ReadRaw(object client, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count);
    bool GetLatestPointValue(object client, string infoPath, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue);
    /// <summary>
    /// The only overload with no settings group name.
    /// </summary>
    bool GetLatestPointValue(object client, string tag, string attribute, out AttributeValue attributeValue);
    bool GetLatestPointValue(object client, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue);
    bool GetLatestPointValue(object client, Guid objectId, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue);
    /// <summary>
    /// Append writes one value; AppendRange writes a list to the same point.
    /// </summary>
    void Append(object client, Guid objectId, string tag, string attribute, string settingsGroupName, AttributeValue value);
    void AppendRange(object client, Guid objectId, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values);
    void Append(object client, string infoPath, string tag, string attribute, string settingsGroupName, AttributeValue value);
    void AppendRange(object client, string infoPath, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values);
    void Append(object client, string tag, string attribute, string settingsGroupName, AttributeValue value);
    void AppendRange(object client, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values);
    IHistorySyncUpdate GetHistorySyncUpdate(object client, Guid objectId, string tag, string attribute, string settingsGroupName);
    IHistorySyncUpdate GetHistorySyncUpdate(object client, string infoPath, string tag, string attribute, string settingsGroupName);
  }
}
