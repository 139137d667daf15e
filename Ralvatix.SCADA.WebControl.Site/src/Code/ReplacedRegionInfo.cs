using System;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public sealed class ReplacedRegionInfo
    {
        public ReplacedRegionInfo(Guid replacedRegionId, Guid typeCode, string name, Guid projectItemId, Guid treeId, Guid nodeId, string valueParameters)
        {
            // Проверка корректности входных параметров
            ConstraintUtilities.GuidNotEmpty(replacedRegionId, "replacedRegionId");
            ConstraintUtilities.GuidNotEmpty(typeCode, "typeCode");
            ConstraintUtilities.NotNullOrEmpty(name, "name");
            ConstraintUtilities.GuidNotEmpty(projectItemId, "projectItemId");
            ConstraintUtilities.GuidNotEmpty(treeId, "treeId");
            ConstraintUtilities.GuidNotEmpty(nodeId, "nodeId");

            this.ReplacedRegionId = replacedRegionId;
            this.TypeCode = typeCode;
            this.Name = name;
            this.ProjectItemId = projectItemId;
            this.TreeId = treeId;
            this.NodeId = nodeId;
            this.WebViewParameters = valueParameters;
        }
        
		/// <summary>Получает или задает идентификатор заменяемого региона.
		/// </summary>
		public Guid ReplacedRegionId { get; private set; }

		/// <summary>Получает или задает Тип (код).
		/// </summary>
		public Guid TypeCode { get; private set; }

		/// <summary>Получает или задает Имя.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>Получает или задает Идентификатор проекта (элемент проекта).
		/// </summary>
		public Guid ProjectItemId { get; private set; }

		/// <summary>Получает или задает Идентификатор дерева
		/// </summary>
		public Guid TreeId { get; private set; }

		/// <summary>Получает или задает Идентификатор узла в дереве.
		/// </summary>
		public Guid NodeId { get; private set; }
		/// <summary>
		/// This has a public setter, unlike the other properties, so it can be replaced after
		/// construction.
		/// </summary>
		public string WebViewParameters { get; set; }
    }
}
