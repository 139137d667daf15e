/*
 * Fills binders for project items: checks whether a node fits, lists an item's attributes, creates
 * a binder, maps a locator back to an attribute name, and wraps an item for binding.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.Binding
{
    public interface IProjectItemBinderFiller
    {
        Type ObjectBinderType { get; }
        string HintPath { get; }
        bool AdditionalProperty { get; }
        string ProjectItemBoundObjectName { get; }
        bool CheckType(object node);
        List<object> GetListAttributes(object item);
        ObjectBinder CreateBinder();
        string GetAttributeName(Locator binderLocator);
        object CreateWrapper(object item, ObjectBinder binder, object context, string attribute, bool readOnly);
    }
}
