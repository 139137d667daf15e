using Ralvatix.Tools.Alarms;
using Ralvatix.Tools;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Security;

namespace Ralvatix.ObjectModel.ConditionManaging
{
  /// <summary>
  /// Extra alarm log fields carried alongside a condition.
  /// </summary>
  public interface IAlarmLogExtention
  {
    /// <summary>
    /// If empty, SetCondition fills it with the full name of the object tree node.
    /// </summary>
    string SourceId { get; } // Filled in SetCondition if empty with object tree full name
    int CategoryId { get; }
    int GroupId { get; }
    AttributeValue AlarmParameterValue { get; }
    string ConditionTypeName { get; }
  }
}
