/*
 * Binds one property of a tag's alarm condition to a value. The binder's locator finds the tree
 * node. If the node is missing or has no tree, the method logs a warning and returns null.
 * Otherwise it listens to the node's tree, wraps the node in a bound value for the named condition
 * property, and stores that value. The value is started at once only when a project item exists
 * and is not in design mode.
 */
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Logging;
using System.Diagnostics;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Менеджер Binding для <see cref="AlarmConditionPropertyBinder"/> <see cref="AlarmCondition"/>.
    /// </summary>
    internal sealed class AlarmConditionPropertyBindManager : AlarmConditionBindManager, IAlarmConditionPropertyBindService
    {
        /// <summary>
        /// Регистрирует <see cref="AlarmConditionPropertyBinder"/>.
        /// </summary>
        /// <param name="binder">Регистрируемый <see cref="AlarmConditionPropertyBinder"/>.</param>
        /// <param name="context">Контекст.</param>
        /// <param name="property">Имя записываемого/считываемого свойства в <see cref="IAlarmCondition"/>.</param>
        /// <returns>Представление значения связи.</returns>
        public BoundValue RegisterBinder( ObjectBinder binder, object context, string property )
        {
            Constraints.CheckNotNull( binder, "binder" );
            Constraints.CheckNotNullOrEmpty( property, "property" );

            // The cast requires a property locator; any other locator type throws here.
            var locator = (AlarmConditionPropertyLocator) binder.Locator;

            var node = (ObjectTreeNode) locator.ObjectLocator.Find( context );
            // A null here means the object part of the locator found nothing in this context.
            if( node == null )
            {
                if( Log.Warnings.Switch.ShouldTrace( TraceEventType.Warning ) )
                    Log.Warnings.TraceData( TraceEventType.Warning, 0,
                        StringUtilities.Format( Strings.AttributeNotFound, locator.ObjectLocator.SavedHintPath, locator.TagDescriptorName, locator.AlarmConditionName ) );
                return null;
            }

            // A node with no tree is reported as a link to a deleted object.
            if( node.Tree == null )
            {
                if( Log.Warnings.Switch.ShouldTrace( TraceEventType.Warning ) )
                    Log.Warnings.TraceData( TraceEventType.Warning, 0,
                        StringUtilities.Format( Strings.ReferenceToDeletedObject, locator.ObjectLocator.SavedHintPath, locator.TagDescriptorName, locator.AlarmConditionName ) );
                return null;
            }

            // The owning tree must be a TaggedObjectTree, or this cast throws.
            AddTaggedObjectTreeToListen( (TaggedObjectTree) node.Tree );

            var connection = new AlarmConditionPropertyBoundValue( binder, locator.TagDescriptorName, locator.AlarmConditionName, property, node as ITaggedObjectTreeNode );

            IProjectItem projectItem = ProjectItem;
            // With no project item, or in design mode, the value stays inactive but is still
            // registered and returned.
            if( projectItem != null && !projectItem.IsDesignMode )
                connection.Activate();

            AddConditionBoundValue( connection );
            return connection;
        }
    }
}
