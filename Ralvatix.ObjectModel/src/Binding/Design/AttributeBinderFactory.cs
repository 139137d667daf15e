/*
 * Builds attribute binders for tag descriptors that are dropped or pasted onto a bind target. A
 * shared helper pulls the descriptors out of a clipboard collection or data object and keeps only
 * those whose preferred path type is supported in the context. That list decides whether the
 * target is valid and feeds both creation paths. One path lets the user pick in a wizard dialog,
 * and the other binds a named attribute on every descriptor that has it, without any UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Binding.Design
{
    /// <summary>
    /// Мастер привязок <see cref="AttributeBinder">байндеров атрибутов</see> описателей тэгов.
    /// </summary>
    public sealed class AttributeBinderFactory : ObjectBinderFactory
    {
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context)
        {
            IList tagDescriptors = GetTagDescriptorList(bindTarget, context);
            using (AttributeAndConditionBinderQuickWizardForm form = new AttributeAndConditionBinderQuickWizardForm(tagDescriptors, context, _bindTypes))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    return form.GetBinderExtendedProperties();
                }
            }
            // Cancelling the wizard yields an empty array rather than null, so callers can iterate
            // the result directly.
            return new ObjectBinderExtendedProperties[0];
        }

        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute)
        {
            IList tagDescriptors = GetTagDescriptorList(bindTarget, context);
            ObjectBinderExtendedProperties[] res = CreateBindersInternal(tagDescriptors, context, _bindTypes, valueAttibute);
            return res;
        }

        /// <summary>
        /// Only descriptors that define an attribute named valueAttibute produce a binder and the
        /// others are skipped, so the result may be shorter than the input or empty; for a
        /// descriptor Pump1 and attribute Value the binder is named Pump1_Value.
        /// </summary>
        private ObjectBinderExtendedProperties[] CreateBindersInternal(IList tagDescriptors, object context, Type[] bindTypes, string valueAttibute)
        {
            List<ObjectBinderExtendedProperties> binders = new List<ObjectBinderExtendedProperties>();
            foreach (TagDescriptor td in tagDescriptors)
            {
                bool condition = false;
                foreach (AttributeDescriptor ad in (Collection<AttributeDescriptor,SingleThreadSynchronizer>)td.AttributeDescriptors)
                {
                    // string.Equals here is an ordinal, case-sensitive match.
                    if (ad.Name.Equals(valueAttibute))
                    {
                        condition = true;
                        break;
                    }
                }

                if (condition)
                {
                    ObjectTreeNode node = (ObjectTreeNode)Locator.AdjustContext(TagDescriptorLocator.ValidContextTypeForThisType, context);
                    // The path type is chosen relative to the descriptor owner's owner, taken as a
                    // tree node, so the locator uses the form that this node prefers from the
                    // context node.
                    PathType preferred = node.GetPreferredPathType((ObjectTreeNode)td.Owner.Owner);
                    AttributeBinder attrBinder = new AttributeBinder(AttributeDescriptorLocator.Load(td, valueAttibute, node, preferred),
                                                                 new ExchangeStrategy()
                                );
                    AttributeDescriptor attr = td.AttributeDescriptors[valueAttibute];
                    // The extended properties carry the attribute's value type, default value and
                    // user-facing name next to the binder.
                    ObjectBinderExtendedProperties binderInfo = new ObjectBinderExtendedProperties(attrBinder,
                            attr.ValueType,
                            attr.DefaultValue,
                            td.Name + "_" + attr.Name,
                            attr.UserName);
                    binders.Add(binderInfo);
                }
            }
            return binders.ToArray();
        }

        protected override bool IsValidBindTarget(object bindTarget, object context)
        {
            IList tagDescriptors = GetTagDescriptorList(bindTarget, context);
            // A target is valid only if the helper finds at least one usable tag descriptor.
            return tagDescriptors != null && tagDescriptors.Count > 0;
        }

        /// <summary>
        /// Always returns a list, never null: a collection passed in directly is used as is, a data
        /// object is unpacked first, and anything else yields an empty list.
        /// </summary>
        private static IList GetTagDescriptorList(object bindTarget, object context)
        {
            ClipboardBoundObjectCollection col = bindTarget as ClipboardBoundObjectCollection;
            if (col == null)
            {
                IDataObject dataObject = bindTarget as IDataObject;
                if (dataObject != null)
                {
                    col = (ClipboardBoundObjectCollection)ClipboardBoundObjectFactory.Unpack(dataObject);
                }
            }

            if (col != null)     //Перетаскивание
            {
                ArrayList res = new ArrayList(col.Count);
                ObjectTreeNode node = (ObjectTreeNode)Locator.AdjustContext(TagDescriptorLocator.ValidContextTypeForThisType, context);
                // Without a tree node context nothing is accepted, so the result stays empty.
                if (node != null)
                {
                    foreach (object o in col)
                    {
                        TagDescriptor td = o as TagDescriptor;
                        // Items that are not descriptors are dropped, as are descriptors whose
                        // preferred path type is not supported in this context.
                        if (td != null && TagDescriptorLocator.IsPathTypeSupported(td, context, TagDescriptorLocator.GetPreferredPathType(td, context)))
                        {
                            res.Add(o);
                        }
                    }
                }
                return res;
            }
            return new ArrayList();
        }
    }
}
