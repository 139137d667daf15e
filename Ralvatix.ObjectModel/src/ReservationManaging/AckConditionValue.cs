/*
 * Holds one acknowledgement of an alarm condition on a named tag of an object. It carries who
 * acknowledged, the comment, the flag for inactive PV alarms and the server time of
 * acknowledgement. All values are validated and set once by the constructor and exposed only
 * through read-only properties, so an instance does not change after creation. Equals and
 * GetHashCode cover the same seven values, which keeps them consistent for hashed collections;
 * ToString gives a short text form.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Подтверждение тревоги
    /// </summary>
    [Serializable]
    public sealed class AckConditionValue
    {
        private String m_taggedObjectFullName;
        /// <summary>
        /// Typed as Object, so equality and hashing rely on the condition's own Equals and
        /// GetHashCode.
        /// </summary>
        private Object m_condition;
        private String m_tagName;
        private String m_acknowledgerId;
        private String m_comment;
        private Boolean m_useUnactiveAlarms;
        private DateTime m_ackServerTime;
        

        /// <summary>
        /// Полное имя объекта с тегами
        /// </summary>
        public String TaggedObjectFullName
        {
            get
            {
                return m_taggedObjectFullName;
            }
        }

        /// <summary>
        /// Имя тега
        /// </summary>
        public String TagName
        {
            get
            {
                return m_tagName;
            }
        }

        /// <summary>
        /// Условие
        /// </summary>
        public Object Condition
        {
            get
            {
                return m_condition;
            }
        }

        /// <summary>
        /// Id подтверждающего
        /// </summary>
        public String AcknowledgerId
        {
            get
            {
                return m_acknowledgerId;
            }
        }

        /// <summary>
        /// Комментарий
        /// </summary>
        public String Comment
        {
            get
            {
                return m_comment;
            }
        }

        /// <summary>
        /// Неактивные PV-тревоги
        /// </summary>
        public Boolean UseUnactiveAlarms
        {
            get
            {
                return m_useUnactiveAlarms;
            }
        }

        /// <summary>
        /// Серверное время подтверждения
        /// </summary>
        /// <remarks>Время выслали только сервера, рекомендуется использовать 
        /// только на серверах, привязанных к одному серверу времени</remarks>
        public DateTime AckServerTime
        {
            get { return m_ackServerTime; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="taggedObjectFullName">Полное имя объекта с тегами</param>
        /// <param name="tagName">Имя тега</param>
        /// <param name="condition">Условие</param>
        /// <param name="acknowledgerId">Id подтверждающего</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="useUnactiveAlarms">Неактивные PV-тревоги</param>
        /// <param name="ackServerTime">Серверное время момента подтверждения</param>
        /// <remarks>Вывзавется только с сервера, Id подтверждающего 
        /// назначается с клиента</remarks>
        public AckConditionValue(String taggedObjectFullName, String tagName, 
            Object condition, String acknowledgerId, String comment, 
            Boolean useUnactiveAlarms, DateTime ackServerTime)
        {
			// Object name, tag name and acknowledger id must be non-empty, and the condition must
			// not be null. The comment may be empty but not null.
			Constraints.CheckNotNullOrEmpty(taggedObjectFullName, "taggedObjectFullName");
			Constraints.CheckNotNullOrEmpty(tagName, "tagName");
			Constraints.CheckNotNull(condition, "condition");
			Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
			Constraints.CheckNotNull(comment, "comment");
			Constraints.CheckNotNull(useUnactiveAlarms, "useUnactiveAlarms");
			Constraints.CheckNotNull(ackServerTime, "ackServerTime");
            m_taggedObjectFullName = taggedObjectFullName;
            m_tagName = tagName;
            m_condition = condition;
            m_acknowledgerId = acknowledgerId;
            m_comment = comment;
            m_useUnactiveAlarms = useUnactiveAlarms;
            m_ackServerTime = ackServerTime;
        }

        /// <summary>
        /// Leaves out the condition and the server time. Example: object "Unit1", tag "Level",
        /// acknowledger "op7", comment "checked" and flag false give "Unit1.Level.op7=checked
        /// False".
        /// </summary>
        public override string ToString()
        {
            return m_taggedObjectFullName + "." + m_tagName + "." + 
                m_acknowledgerId + "=" + m_comment + " " + 
                m_useUnactiveAlarms.ToString();
        }

        #region Члены Object

        /// <summary>
        /// Strings are compared with ==, which is ordinal and case-sensitive. Null or an object of
        /// another type is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AckConditionValue other = obj as AckConditionValue;
            if(other == null)
                return false;
            return
                TaggedObjectFullName == other.TaggedObjectFullName &&
                TagName == other.TagName &&
                AcknowledgerId == other.AcknowledgerId &&
                Comment == other.Comment &&
                UseUnactiveAlarms == other.UseUnactiveAlarms &&
                AckServerTime == other.AckServerTime &&
                EqualityComparer<Object>.Default.Equals(Condition, other.Condition);
        }

        /// <summary>
        /// Folds the same seven values as Equals into one int with a fixed seed and multiplier, so
        /// equal instances always get equal hash codes. The multiplications overflow and wrap under
        /// C#'s default unchecked arithmetic.
        /// </summary>
        public override int GetHashCode()
        {
            int result = -1100961336;
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TaggedObjectFullName);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TagName);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AcknowledgerId);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Comment);
            result = result * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(UseUnactiveAlarms);
            result = result * -1521134295 + EqualityComparer<Object>.Default.GetHashCode(Condition);
            result = result * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode(AckServerTime);
            return result;
        }

        #endregion
    }
}
