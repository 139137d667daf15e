/*
 * Gathers the alarm condition locators that belong to the object tree node owning a presentation.
 * It builds an absolute locator for that node, loads a TaggedObjectCombinedConditionLocator from
 * it, and asks that locator for the node's condition locators. The two overloads differ only in
 * how they reach the node and which context goes into the locator. Identity rests on the fixed
 * Guid, so any IAcknowledgementArea reporting that ID compares equal.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    [Serializable]
    internal sealed class TaggedObjectAcknowledgementArea : IAcknowledgementArea
    {
        public static readonly Guid Id = new Guid("{8E47C5FA-426C-4b1b-A5DC-F44705948BF3}");

        public Guid ID
        {
            get { return Id; }
        }

        public string DisplayName
        {
            get { return Strings.TaggedObject; }
        }

        public bool AvailableInImitation
        {
            get { return true; }
        }

        public IList<AlarmConditionLocator> GetConditionLocators(IPresentation ownerPresentation)
        {
            // The presentation's owner's owner is cast directly, so any other type there throws
            // InvalidCastException.
            ObjectTreeNode ownerObject = (ObjectTreeNode)ownerPresentation.Owner.Owner;
            var locator = ObjectTreeNodeLocator.Create(ownerObject, ownerPresentation, PathType.Absolute);
            var taggedLocator = TaggedObjectCombinedConditionLocator.Load(locator, PathType.Absolute);
            var result = taggedLocator.GetConditionLocators(ownerObject, null);

            return result;
        }

        public IList<AlarmConditionLocator> GetConditionLocators(PresentationLocator ownerPresentationLocator, object context)
        {
            // Here the node is found by resolving the presentation locator's base locator against
            // the supplied context, which also goes on to ObjectTreeNodeLocator.Create.
            ObjectTreeNode ownerObject = (ObjectTreeNode)ownerPresentationLocator.BaseLocator.Find(context);
            var locator = ObjectTreeNodeLocator.Create(ownerObject, context, PathType.Absolute);
            var taggedLocator = TaggedObjectCombinedConditionLocator.Load(locator, PathType.Absolute);
            var result = taggedLocator.GetConditionLocators(ownerObject, null);

            return result;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public override bool Equals(object obj)
        {
            IAcknowledgementArea area = obj as IAcknowledgementArea;

            if (area != null)
            {
                return ID.Equals(area.ID);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
