/*
 * Builds the click action that opens the events protocol for the project item behind a mnemoscheme
 * primitive. BuildAction and Create both accept only an AlgorithmEventsProtocol algorithm. Both
 * ask Locator for the ObjectTreeNode context of the primitive's mnemoscheme and take the id of the
 * project item that node is bound to. BuildAction returns a ClickActionShowEvents whose parameter
 * dictionary uses the project name from the request. Create returns a ShowEventsProtocolAction
 * built from Project.Instance.FullName instead.
 */
namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.GraphicEngine;
    using Ralvatix.SCADA.WebControl.Lib.HotSpots;

    using System.Diagnostics.CodeAnalysis;
    using Ralvatix.SCADA.WebControl.Process.Resources;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Scripting.Algorithms;
    using Ralvatix.Tools.Utilities;
    using ServiceHandlers;

    public sealed class ShowEventsProtocolActionBuilder : ActionBuilderBase
    {
        #region Public methods

        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");
            
            // Any other algorithm type is rejected with a WebControlException.
            if (!(algorithm is AlgorithmEventsProtocol))
            {
                throw new WebControlException(Strings.NavigateActionBuildError);
            }

            // If no ObjectTreeNode context is found, node is null and reading ProjectItem on the
            // next line throws.
            var node = Locator.AdjustContext(typeof(ObjectTreeNode), primitive.Mnemoscheme) as ObjectTreeNode;
            var id = ((ProjectItemBoundObject)node).ProjectItem.Id;

            // PresentationTypeCode here is the events-protocol handler's code, as in Create.
            return new ClickActionShowEvents
                       {
                           Parameters =
                           {
                               ["ProjectName"] = requestParams.ProjectName,
                               ["Name"] = Project.Instance.Name,
                               ["PresentationTypeCode"] = EventsProtocolPresentationHandler.SPresentationTypeCode,
                               ["ProjectItemId"] = id
                           }
                       };
        }

        /// <summary>
        /// Takes no request, so the project identity comes from Project.Instance.FullName rather
        /// than requestParams.ProjectName.
        /// </summary>
        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            Constraints.ParameterNotNull(algorithm, "algorithm");
            Constraints.ParameterNotNull(primitive, "primitive");

            if (!(algorithm is AlgorithmEventsProtocol))
            {
                throw new WebControlException(Strings.NavigateActionBuildError);
            }

            var node = Locator.AdjustContext(typeof(ObjectTreeNode), primitive.Mnemoscheme) as ObjectTreeNode;
            var id = ((ProjectItemBoundObject)node).ProjectItem.Id;
            
            return new ShowEventsProtocolAction(Project.Instance.FullName, Project.Instance.Name, id, EventsProtocolPresentationHandler.SPresentationTypeCode);
        }
        #endregion
    }
}
