/*
 * Turns the history sources carried by a dropped or pasted collection into attribute binders.
 * GetHistorySourcesList extracts the sources, and each one is resolved to its tag descriptor
 * through the tree node that holds it. A history source locator bound to the source's settings
 * group then becomes the target of an AttributeBinder with an ExchangeStrategy. The second
 * CreateBinders overload does the same but keeps only sources whose attribute name equals the
 * requested one. IsValidBindTarget uses the same extraction, so a target is accepted only when it
 * carries at least one history source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Создает привязки к источникам истории.
    /// </summary>
    public sealed partial class HistorySourceBinderFactory : ObjectBinderFactory
    {
        #region ObjectBinderFactory implementation

        /// <override/>
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context)
        {
            // This list is never null: an unsupported target gives an empty list, and so an empty
            // array.
            IList source = GetHistorySourcesList( bindTarget );
            List<ObjectBinderExtendedProperties> result = new List<ObjectBinderExtendedProperties>( source.Count );

            // The cast cannot fail, because the list holds only HistorySource items.
            foreach( HistorySource source1 in source )
            {
                TagDescriptor descriptor = GetTagDescriptorFromHistorySource( source1 );
                // A source whose tree node, tagged object or tag descriptor cannot be found is
                // skipped without error.
                if( descriptor == null )
                    continue;
                // The locator carries the source's settings group id, so the binding is tied to
                // that group of history settings.
                HistorySourceLocator locator = GetHistorySourceLocatorFromHistorySource( source1, context, descriptor, source1.SettingsGroupId );

                AttributeDescriptor attributeDescriptor = descriptor.AttributeDescriptors[ source1.Attribute ];

                // The binder's name is the tag descriptor name and the attribute name joined by an
                // underscore; for example, Pump and Value give Pump_Value.
                ObjectBinderExtendedProperties extendedProp =
                    new ObjectBinderExtendedProperties(
                    new AttributeBinder( locator, new ExchangeStrategy() ),
                    attributeDescriptor.ValueType,
                    attributeDescriptor.DefaultValue,
                    descriptor.Name + "_" + attributeDescriptor.Name,
                    attributeDescriptor.UserName,
                    true );

                result.Add( extendedProp );
            }

            return result.ToArray();
        }

        /// <override/>
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute)
        {
            IList source = GetHistorySourcesList( bindTarget );
            List<ObjectBinderExtendedProperties> result = new List<ObjectBinderExtendedProperties>( source.Count );

            foreach( HistorySource source1 in source )
            {
                TagDescriptor descriptor = GetTagDescriptorFromHistorySource( source1 );
                if( descriptor == null )
                    continue;
                HistorySourceLocator locator = GetHistorySourceLocatorFromHistorySource( source1, context, descriptor, source1.SettingsGroupId );

                AttributeDescriptor attributeDescriptor = descriptor.AttributeDescriptors[ source1.Attribute ];

                // The comparison is case-sensitive, and only the attribute named by valueAttibute
                // yields a binder, so a name that matches no source gives an empty array.
                if( valueAttibute.Equals( attributeDescriptor.Name ) )
                {
                    ObjectBinderExtendedProperties extendedProp =
                        new ObjectBinderExtendedProperties(
                        new AttributeBinder( locator, new ExchangeStrategy() ),
                        attributeDescriptor.ValueType,
                        attributeDescriptor.DefaultValue,
                        descriptor.Name + "_" + attributeDescriptor.Name,
                        attributeDescriptor.UserName,
                        true );

                    result.Add( extendedProp );
                }
            }

            return result.ToArray();
        }

        /// <override/>
        protected override bool IsValidBindTarget(object bindTarget, object context)
        {
            IList historySources = GetHistorySourcesList( bindTarget );

            // True only when at least one history source is found; the list itself is never null.
            return ( historySources != null ) && ( historySources.Count > 0 );
        }

        #endregion ObjectBinderFactory implementation

        #region Internal staff

        private HistorySourceLocator GetHistorySourceLocatorFromHistorySource
            ( IHistorySource historySource, object context, TagDescriptor tagDescriptor, Guid historyGroupId )
        {
            // The path type is the one TagDescriptorLocator prefers for this descriptor in the
            // given context.
            return HistorySourceLocator.Load(
                tagDescriptor,
                historySource.Attribute,
                context,
                TagDescriptorLocator.GetPreferredPathType( tagDescriptor, context ),
                historyGroupId );
        }

        private TagDescriptor GetTagDescriptorFromHistorySource( IHistorySource historySource )
        {
            if( historySource == null )
                return null;

            // The source's node is searched for the tree node of the object that owns the tag; a
            // node of any other type ends the lookup.
            TaggedObjectPrimaryTreeNode node = historySource.Node.Find( historySource ) as TaggedObjectPrimaryTreeNode;

            if( node == null )
                return null;

            ITaggedObject obj = node.PeekObject();

            // The tag name selects the descriptor from among the object's tag descriptors.
            return ( null != obj ) ? obj.TagDescriptors[ historySource.Tag ] : null;
        }
        /// <summary>
        /// The history sources among the bound objects of the target (a dropped or pasted collection);
        /// any other target gives an empty list.
        /// </summary>
        private static IList GetHistorySourcesList( object bindTarget )
        {
            ClipboardBoundObjectCollection col = bindTarget as ClipboardBoundObjectCollection;
            if( col == null )
            {
                // A Windows Forms data object is unpacked first, so both a raw data object and an
                // already unpacked collection are handled.
                System.Windows.Forms.IDataObject dataObject = bindTarget as System.Windows.Forms.IDataObject;
                if( dataObject != null )
                    col = ClipboardBoundObjectFactory.Unpack( dataObject ) as ClipboardBoundObjectCollection;
            }

            ArrayList res = new ArrayList();
            if( col != null )
            {
                foreach( object o in col )
                {
                    // Other bound objects in the collection are ignored.
                    if( o is HistorySource )
                        res.Add( o );
                }
            }
            return res;
        }
        #endregion Internal staff
    }
}
