using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    /// <summary>
    /// Descriptions of the sub-conditions that the standard condition type wizards create. They
    /// are given as text (not as events dictionary ids), so the sub-conditions work whatever the
    /// project's events dictionary holds.
    /// </summary>
    public static class FormatStringParameter
    {
        public static readonly string HHLevel = Strings.HighHighLevelSubCondition;
        public static readonly string HLevel = Strings.HighLevelSubCondition;
        public static readonly string LLevel = Strings.LowLevelSubCondition;
        public static readonly string LLLevel = Strings.LowLowLevelSubCondition;
        public static readonly string DiscreteState = Strings.SignaledState;
    }
}
