/*
 * Carries one data source parameter value together with its tree node id, presentation full name
 * and last change time. The constructor rejects a null parameter value and null or empty names.
 * Every property is get-only, so an instance stays fixed once built.
 */
using System;

using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// DataSourcesParametersItem - Параметр источника данных 
    /// </summary>
    [Serializable]
    public class DataSourcesParametersItem : IDataSourcesParametersItem
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="treeNodeId">Id узла дерева</param>
        /// <param name="fullName">Полное имя представления</param>
        /// <param name="parameterValue">Значение параметра</param>
        /// <param name="lastChangingTime">Время последнего изменения</param>
        public DataSourcesParametersItem(
            string treeNodeId, string fullName, ParameterValue parameterValue, DateTime lastChangingTime)
        {
            Constraints.CheckNotNull(parameterValue, "parameterValue");
            Constraints.CheckNotNull(lastChangingTime, "lastChangingTime");
            Constraints.CheckNotNullOrEmpty(fullName, "fullName");
			Constraints.CheckNotNullOrEmpty(treeNodeId, "treeNodeId");
			
			// Get-only auto-properties can be assigned only in the constructor.
			RuntimeParameterValue = parameterValue;
			LastChangingTime = lastChangingTime;
			
			// The fullName argument is exposed as PresentationName.
			this.PresentationName = fullName;
			this.TreeNodeId = treeNodeId;
        }

		#region IDataSourcesParametersItem Members

		public ParameterValue RuntimeParameterValue { get; }

		public DateTime LastChangingTime { get; }

		public String TreeNodeId
        {
            get;
        }

        /// <summary>
        /// Имя представления
        /// </summary>
        public String PresentationName
        {
            get;
        }

		#endregion // IDataSourcesParametersItem Members
    }
}
