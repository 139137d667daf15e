/*
 * Turns a dropped or pasted bind target into boolean binders, one for each usable presentation,
 * that report whether that presentation is open. GetPresentationList accepts a clipboard bound
 * object collection, or unpacks a Windows Forms data object. It keeps only project-bound
 * presentations whose preferred path type is supported in the adjusted context. IsValidBindTarget
 * needs at least one survivor. CreateBinders wraps each survivor in an OpenedPresentationBinder
 * with a PresentationLocator, a Boolean type code, a default of false, and the presentation name
 * for both name arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.SCADA.Core.Binding
{
    internal sealed class OpenedPresentationBinderFactory : Ralvatix.Tools.Binding.ObjectBinderFactory
    {
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute)
        {
            // These binders carry no value attribute: the binders are the same.
            return CreateBinders(bindTarget, context);
        }

        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context)
        {
            IList presentationList = GetPresentationList(bindTarget, context);
            // Capacity is the filtered count, because every surviving presentation yields exactly
            // one binder.
            List<ObjectBinderExtendedProperties> binders =
                new List<ObjectBinderExtendedProperties>(presentationList.Count);

            foreach (IPresentation presentation in presentationList)
            {
                // The path type is the same preferred type that filtering already checked as
                // supported, so creation uses a path type that passed the check.
                PresentationLocator presentationLocator =
                    PresentationLocator.Create(presentation, context,
                    PresentationLocator.GetPreferredPathType((IProjectItemBoundObject)presentation, context));

                binders.Add(new ObjectBinderExtendedProperties(
                    new OpenedPresentationBinder(presentationLocator, new ExchangeStrategy()),
                    AttributeValue.TypeCode.Boolean, new AttributeValue(false),
                    presentation.Name, presentation.Name));
            }
            return binders.ToArray();
        }

        protected override bool IsValidBindTarget(object bindTarget, object context)
        {
            IList presentationList = GetPresentationList(bindTarget, context);
            // True only when filtering leaves at least one presentation.
            return presentationList != null ? (presentationList.Count > 0) : false;
        }

        private static IList GetPresentationList(object bindTarget, object context)
        {
            // A clipboard collection is used as is. Otherwise a data object is unpacked. Any other
            // target leaves the list null and falls through to an empty result.
            IList presentationList = bindTarget as ClipboardBoundObjectCollection;
            if (presentationList == null)
            {
                System.Windows.Forms.IDataObject dataObject = bindTarget as System.Windows.Forms.IDataObject;
                if (dataObject != null)
                    presentationList = Ralvatix.Tools.ViewControllers.Trees.ClipboardBoundObjectFactory.Unpack(dataObject);
            }

            if (presentationList != null)
            {
                ArrayList filteredPresentationList = new ArrayList(presentationList.Count);
                // The context is adjusted to the type PresentationLocator expects. If no tree node
                // results, no item is added, and the list comes back empty.
                ObjectTreeNode contextNode =
                    (ObjectTreeNode)Locator.AdjustContext(PresentationLocator.ValidContextTypeForThisType, context);

                if (contextNode != null)
                {
                    foreach (object item in presentationList)
                    {
                        // Items that are not project-bound, not presentations, or whose preferred
                        // path type is unsupported here are dropped.
                        if (item is IProjectItemBoundObject)
                        {
                            IPresentation presentation = item as IPresentation;
                            if (presentation != null
                                && PresentationLocator.IsPathTypeSupported((IProjectItemBoundObject)presentation, context,
                                PresentationLocator.GetPreferredPathType((IProjectItemBoundObject)presentation, context)))
                            {
                                filteredPresentationList.Add(item);
                            }
                        }
                    }
                }

                return filteredPresentationList;
            }

            // An unrecognised bind target gives an empty list, never null.
            return new ArrayList();
        }
    }
}
