using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    /// <summary>
    /// Texts of the normal and acknowledged event messages of a new condition type, given as text
    /// (not as events dictionary ids) like <see cref="FormatStringParameter"/>.
    /// </summary>
    public static class SubConditionEventSeverity
    {
        public static readonly string Normal = Strings.EventMessageNormal;
        public static readonly string Avar = Strings.EventMessageAcked;
    }
}
