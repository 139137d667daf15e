using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    /// <summary>
    /// Names of the event categories that the standard condition types use. A
    /// <see cref="SubConditionEventCategory"/> made from a name is looked up by that name in the
    /// alarm manager's types dictionary, as <see cref="SubConditionEventCategory.Default"/> is.
    /// </summary>
    public static class EventCategory
    {
        public static readonly string Standart = Strings.DefaultEventCategory;
        public static readonly string Violation = Strings.EventCategoryViolation;
        public static readonly string Discrete = Strings.EventCategoryDiscrete;
        public static readonly string Plan = Strings.EventCategoryPlan;
        public static readonly string Avar = Strings.EventCategoryAvar;
    }
}
