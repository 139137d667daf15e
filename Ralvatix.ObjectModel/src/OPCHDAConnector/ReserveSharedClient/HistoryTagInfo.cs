using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCHDAConnector.ReserveSharedClient
{
	/// <summary>
    /// Параметры тех-атрибута с функцией накопления
	/// </summary>
    [Serializable]
    public class HistoryTagInfo
    {
        /// <summary>
        /// The fields are set only in the constructor, so an instance does not change once built
        /// and serialized.
        /// </summary>
        private string m_objectName, m_tagName,
            m_attributeName;
        private Guid m_historyOwnerId;

        #region Construction
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="objectName">Имя объекта</param>
		/// <param name="tagName">Имя тэга</param>
		/// <param name="attributeName">Имя тех-атрибута</param>
		/// <param name="historyOwnerId">Id проекта-владельца истории</param>
        public HistoryTagInfo(string objectName, string tagName, string attributeName, Guid historyOwnerId)
        {
			// The object, tag and attribute names must be non-null and non-empty.
			Constraints.CheckNotNullOrEmpty(objectName, "objectName");
			Constraints.CheckNotNullOrEmpty(tagName, "tagName");
			Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
			// Guid is a value type, so this check never sees null.
			Constraints.CheckNotNull(historyOwnerId, "historyOwnerId");
            m_objectName = objectName;
            m_tagName = tagName;
            m_attributeName = attributeName;
            m_historyOwnerId = historyOwnerId;
        }

        #endregion // Construction

        #region Public properties
        /// <summary>
        /// Имя объекта
        /// </summary>
        public string ObjectName
        {
            get { return m_objectName; }
        }

        /// <summary>
        /// Имя тэга
        /// </summary>
        public string TagName
        {
            get { return m_tagName; }
        }

        /// <summary>
        /// Имя тех-атрибута
        /// </summary>
        public string AttributeName
        {
            get { return m_attributeName; }
        }

        /// <summary>
        /// Id проекта-владельца истории
        /// </summary>
        public Guid HistoryOwnerId
        {
            get { return m_historyOwnerId; }
        }
        #endregion // Public properties
    }
}
