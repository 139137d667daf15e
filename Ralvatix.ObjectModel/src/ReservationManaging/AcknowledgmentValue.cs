/*
 * Holds one group acknowledgement of alarms, made for an acknowledgement area of an owner
 * presentation rather than for a single tag. It carries who acknowledged, the comment, the
 * inactive-PV-alarms flag and the server time; all are checked and set once in the constructor and
 * only read afterwards. Equality and hashing cover all six values, and the area is compared
 * through its own Equals, so two instances are equal only when their area objects consider each
 * other equal.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Групповое подтверждение тревоги
    /// </summary>
    [Serializable]
    public sealed class AcknowledgmentValue
    {
        private String m_ownerPresentationFullName;
        /// <summary>
        /// The area is held through an interface, so this class's ToString, Equals and GetHashCode
        /// depend on how the concrete area implements those methods.
        /// </summary>
        private IAcknowledgementArea m_acknowledgementArea;
        private String m_acknowledgerId;
        private String m_comment;
        private Boolean m_useUnactiveAlarms;
        private DateTime m_ackServerTime;
        

        /// <summary>
        /// Полное имя представления-владельца
        /// </summary>
        public String OwnerPresentationFullName
        {
            get
            {
                return m_ownerPresentationFullName;
            }
        }

        /// <summary>
        /// Область подтверждения
        /// </summary>
        public IAcknowledgementArea AcknowledgementArea
        {
            get
            {
                return m_acknowledgementArea;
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
        /// <param name="ownerPresentationFullName">Полное имя представления-владельца</param>
        /// <param name="acknowledgementArea">Область подтверждения</param>
        /// <param name="acknowledgerId">Id подтверждающего</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="useUnactiveAlarms">Неактивные PV-тревоги</param>
        /// <param name="ackServerTime">Серверное время (сервер → клиент)</param>
        /// <remarks>Вывзавется только с сервера, Id подтверждающего 
        /// назначается с клиента</remarks>
        public AcknowledgmentValue(String ownerPresentationFullName, 
            IAcknowledgementArea acknowledgementArea, 
            String acknowledgerId, String comment, bool useUnactiveAlarms,
            DateTime ackServerTime)
        {
			// Presentation name and acknowledger id must be non-empty and the area must not be
			// null. The comment may be empty but not null.
			Constraints.CheckNotNullOrEmpty(ownerPresentationFullName, "ownerPresentationFullName");
			Constraints.CheckNotNull(acknowledgementArea, "acknowledgementArea");
			Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
			Constraints.CheckNotNull(comment, "comment");
			Constraints.CheckNotNull(acknowledgementArea, "acknowledgementArea");
			Constraints.CheckNotNull(useUnactiveAlarms, "useUnactiveAlarms");
			Constraints.CheckNotNull(ackServerTime, "ackServerTime");
            m_ownerPresentationFullName = ownerPresentationFullName;
            m_acknowledgementArea = acknowledgementArea;
            m_acknowledgerId = acknowledgerId;
            m_comment = comment;
            m_useUnactiveAlarms = useUnactiveAlarms;
            m_ackServerTime = ackServerTime;
        }

        /// <summary>
        /// The server time is not part of the text, and the area appears through its own ToString.
        /// </summary>
        public override string ToString()
        {
            return m_ownerPresentationFullName + "." + 
                m_acknowledgementArea + "." +
                m_acknowledgerId + "=" + m_comment + " " + 
                m_useUnactiveAlarms.ToString();
        }

        #region Члены Object

        /// <summary>
        /// Strings are compared ordinally with ==; null or an argument of another type returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            AcknowledgmentValue other = obj as AcknowledgmentValue;
            if(other == null)
                return false;
            return
                OwnerPresentationFullName == other.OwnerPresentationFullName &&
                AcknowledgerId == other.AcknowledgerId &&
                Comment == other.Comment &&
                UseUnactiveAlarms == other.UseUnactiveAlarms &&
                AckServerTime == other.AckServerTime &&
                EqualityComparer<IAcknowledgementArea>.Default.Equals(
                    AcknowledgementArea, other.AcknowledgementArea);
        }

        /// <summary>
        /// Hashes the same six values that Equals compares, so equal instances keep equal hash
        /// codes; the arithmetic wraps on overflow under the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int result = -1100961336;
            result = result * -1521134295 + 
                EqualityComparer<string>.Default.GetHashCode(OwnerPresentationFullName);
            result = result * -1521134295 + 
                EqualityComparer<string>.Default.GetHashCode(AcknowledgerId);
            result = result * -1521134295 + 
                EqualityComparer<string>.Default.GetHashCode(Comment);
            result = result * -1521134295 + 
                EqualityComparer<bool>.Default.GetHashCode(UseUnactiveAlarms);
            result = result * -1521134295 + 
                EqualityComparer<DateTime>.Default.GetHashCode(AckServerTime);
            result = result * -1521134295 + 
                EqualityComparer<IAcknowledgementArea>.Default.GetHashCode(AcknowledgementArea);
            return result;
        }

        #endregion
    }
}
