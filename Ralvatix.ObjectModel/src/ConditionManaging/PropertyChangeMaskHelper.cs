/*
 * Translates between changes to individual alarm-condition properties and the coarse ChangeMask
 * bits. Property names and per-property flags are grouped onto the Enabled, Active, Ack,
 * SubCondition and Quality bits. Compare builds a mask from two condition snapshots, which callers
 * can then test per property with IsPropertyChanged.
 */
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    public static class PropertyChangeMaskHelper
    {
        public const ChangeMask NoChanges = ChangeMask.NoChanges;

        /// <summary>
        /// Maps a property name onto the bit that covers it and tests that bit; unknown names, and
        /// any name whose bit is clear, give false. For example, a mask holding only Ack returns
        /// true for "Comment" and false for "Message", which belongs to SubCondition.
        /// </summary>
        public static bool IsPropertyChanged(this ChangeMask mask, string propertyName)
        {
            if (propertyName == "Enabled" && (mask & ChangeMask.Enabled) == ChangeMask.Enabled)
            {
                return true;
            }
            if ((propertyName == "Active" || propertyName == "CondLastActive") && (mask & ChangeMask.Active) == ChangeMask.Active)
            {
                return true;
            }

            if ((propertyName == "Acked" || propertyName == "AcknowledgerID" || propertyName == "Comment" || propertyName == "LastAckTime") && (mask & ChangeMask.Ack) == ChangeMask.Ack)
            {
                return true;
            }

            // ActiveSubCondSeverity is tied to SubCondition rather than the separate Severity bit,
            // so a severity change shows up here only when SubCondition is also set.
            if ((propertyName == "ActiveSubCondition" || propertyName == "ActiveSubCondSeverity" || propertyName == "SubCondLastActive" || propertyName == "LastInactive" || propertyName == "Message") && (mask & ChangeMask.SubCondition) == ChangeMask.SubCondition)
            {
                return true;
            }
            if (propertyName == "Quality" && (mask & ChangeMask.Quality) == ChangeMask.Quality)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Folds twelve per-property flags into at most five bits, using the same grouping as
        /// IsPropertyChanged. For example, a changed comment and a changed quality give Ack |
        /// Quality. The Severity bit is never produced here.
        /// </summary>
        public static ChangeMask CreateChangeMask(bool isActiveChanged, bool isActiveSubCondChanged, bool isQualityChanged,
                                                  bool isEnabledChanged,
                                                  bool isAckedChanged,
                                                  bool isLastAckTimeChanged,
                                                  bool isSubCondLastActiveChanged,
                                                  bool isCondLastActiveChanged,
                                                  bool isLastInactiveChanged,
                                                  bool isAcknowledgerIDChanged,
                                                  bool isCommentChanged,
                                                  bool isMessageChanged)
        {
            var mask = ChangeMask.NoChanges;

            if (isEnabledChanged)
            {
                mask = mask | ChangeMask.Enabled;
            }

            if (isActiveChanged || isCondLastActiveChanged)
            {
                mask = mask | ChangeMask.Active;
            }

            if (isAckedChanged || isAcknowledgerIDChanged || isCommentChanged || isLastAckTimeChanged)
            {
                mask = mask | ChangeMask.Ack;
            }

            if (isActiveSubCondChanged || isSubCondLastActiveChanged || isLastInactiveChanged || isMessageChanged)
            {
                mask = mask | ChangeMask.SubCondition;
            }

            if (isQualityChanged)
            {
                mask = mask | ChangeMask.Quality;
            }

            return mask;
        }

        /// <summary>
        /// Returns the five bits CreateChangeMask can yield; Compare uses this when one side of a
        /// comparison is missing.
        /// </summary>
        public static ChangeMask GetAllPropertiesChangedMask()
        {
            return (ChangeMask.Active | ChangeMask.SubCondition | ChangeMask.Quality | ChangeMask.Enabled | ChangeMask.Ack);
        }

        public static bool HasChanges(this ChangeMask mask)
        {
            return mask != ChangeMask.NoChanges;
        }

        /// <summary>
        /// Reference equality, including both sides null, gives NoChanges; exactly one null gives
        /// every bit. Otherwise each property is compared and grouped: dates and strings by value,
        /// sub-conditions through the boolean overload below.
        /// </summary>
        public static ChangeMask Compare(this IAlarmCondition firstCondition, IAlarmCondition secondCondition)
        {
            if (firstCondition == secondCondition)
            {
                return ChangeMask.NoChanges;
            }

            if (firstCondition == null || secondCondition == null)
            {
                return GetAllPropertiesChangedMask();
            }

            return CreateChangeMask(firstCondition.Active != secondCondition.Active,
                                    !Compare(firstCondition.ActiveSubCondition, secondCondition.ActiveSubCondition),
                                    firstCondition.Quality != secondCondition.Quality,
                                    firstCondition.Enabled != secondCondition.Enabled,
                                    firstCondition.Acked != secondCondition.Acked,
                                    firstCondition.LastAckTime != secondCondition.LastAckTime,
                                    firstCondition.SubCondLastActive != secondCondition.SubCondLastActive,
                                    firstCondition.CondLastActive != secondCondition.CondLastActive,
                                    firstCondition.LastInactive != secondCondition.LastInactive,
                                    firstCondition.AcknowledgerID != secondCondition.AcknowledgerID,
                                    firstCondition.Comment != secondCondition.Comment,
                                    firstCondition.Message != secondCondition.Message);
        }

        /// <summary>
        /// Returns true when the two are equal, unlike the condition overload, which returns a mask
        /// of differences. Two nulls count as equal and one null as different; otherwise five
        /// members are compared with ==.
        /// </summary>
        public static bool Compare(this IAlarmSubCondition firstSubCondition, IAlarmSubCondition secondSubCondition)
        {
            if (firstSubCondition == secondSubCondition)
            {
                return true;
            }
            if (firstSubCondition == null || secondSubCondition == null)
            {
                return false;
            }
            return firstSubCondition.Definition == secondSubCondition.Definition &&
                   firstSubCondition.Description == secondSubCondition.Description &&
                   firstSubCondition.Enabled == secondSubCondition.Enabled && firstSubCondition.Name == secondSubCondition.Name && firstSubCondition.Severity == secondSubCondition.Severity;
        }
    }
}
