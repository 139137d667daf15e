using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices
{
    /// <summary>
    /// Объект класс VerificationSupport-а для объекта Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend.
    /// </summary>
    /// <remarks>
    /// Предоставляет необходимую информацию для отображения Trend-а в дереве проверки и для использования в механизме.
    /// самопроверки Ralvatix.Tools.VerificationServices.
    /// Чтобы изуметь более полное предстваление о предоставляемой информации прочтите описание интерфейса Ralvatix.Tools.VerificationServices.IVerificationSupportProvider.
    /// </remarks>
    /// <see cref="Ralvatix.Tools.VerificationServices.IVerificationSupportProvider"/>
    class TrendVerificationSupport : IVerificationSupportProvider
    {
        #region "helpers"

        /// <summary>
        /// Looks up the tree node for the trend's chart through a registered strategy. Returns null
        /// when no strategy is registered or when the result is not an ObjectTreeNode.
        /// </summary>
        private static ObjectTreeNode GetObjectTreeNode(Trend trend)
        {
            IObjectProvider mainTreeNodeProvider = Locator.GetFindValidContextStrategy(typeof(AnalyticChart), typeof(ObjectTreeNode));
            if (mainTreeNodeProvider == null)
            {
                return null;
            }
            return mainTreeNodeProvider.GetObject(trend.Owner.Owner) as ObjectTreeNode;
        }

        #endregion
        #region  IVerificationSupportProvider

        /// <summary>
        /// Troubles are grouped under the chart's tree node id. When there is no node, the trend's
        /// own id is used instead.
        /// </summary>
        public virtual Guid GetGroupId(object target)
        {
            Constraints.CheckNotNull(target, "target");

            // Кастим объект к объекту Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend.
            Trend trend = (Trend)target;

            // Найдем узел дерева Ralvatix.ObjectModel.Trees.ObjectTreeNode,
            // который ссылается на объект trend.
            ObjectTreeNode node = GetObjectTreeNode(trend);
            if (node == null)
            {
                return trend.Id;
            }
            return node.Id;
        }

        /// <summary>
        /// Returns null when the chart has no tree node, so the caller gets no group to show in the
        /// verification tree.
        /// </summary>
        public virtual TroubleGroup CreateGroup(object target)
        {
            Constraints.CheckNotNull(target, "target");

            // Найдем узел дерева Ralvatix.ObjectModel.Trees.ObjectTreeNode,
            // который ссылается на объект trend.
            ObjectTreeNode node = GetObjectTreeNode((Trend)target);
            if (node == null)
            {
                return null;
            }

            // Создадим группу.
            return new ObjectTreeNodeTroubleGroup(node);
        }

        /// <summary>
        /// Prefers the tree node's full name so the verification tree shows the same path. Falls
        /// back to the trend's own full name.
        /// </summary>
        public virtual String GetFullName(object target)
        {
            Constraints.CheckNotNull(target, "target");

            // Получим объект Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend,
            // для которого нужно определить полное имя.
            Trend trend = (Trend)target;

            // Найдем узел дерева Ralvatix.ObjectModel.Trees.ObjectTreeNode,
            // который ссылается на объект trend.
            ObjectTreeNode node = GetObjectTreeNode(trend);
            if (node == null)
            {
                return trend.FullName;
            }
            
            // Получим полное имя.
            return node.FullName;
        }
        #endregion
    }
}
