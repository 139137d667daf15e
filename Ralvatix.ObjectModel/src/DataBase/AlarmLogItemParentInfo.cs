using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataBase
{
    public struct AlarmLogItemParentInfo
    {
        public AlarmLogItemParentInfo(Guid id, string node, string tagName, string conditionTypeName)
        {
            // Assigns every backing field first, so the property setters below may be called; a
            // struct constructor cannot use its auto-properties before all fields are assigned.
            this = new AlarmLogItemParentInfo();

            // Arguments are checked before any property is set. default(AlarmLogItemParentInfo)
            // and the public setters skip these checks.
            Constraints.CheckNotNullOrEmptyGuid(id, "id");
            Constraints.CheckNotNullOrEmpty(node, "node");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNullOrEmpty(conditionTypeName, "conditionTypeName");

            Id = id;
            Node = node;
            TagName = tagName;
            ConditionTypeName = conditionTypeName;
        }

        /// <summary>
        /// Имя типа алармового условия.
        /// </summary>
        public string ConditionTypeName { get; set; }

        /// <summary>
        /// Уникальный идентификатор.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Имя ноды, в которой описан выход в состояние аларма.
        /// </summary>
        public string Node { get; set; }

        /// <summary>
        /// Имя тэга, вызвавшего переход в аларм.
        /// </summary>
        public string TagName { get; set; }
    }
}
