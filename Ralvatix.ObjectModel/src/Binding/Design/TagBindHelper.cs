/*
 * Binds one tag descriptor to another by giving the parent a TagBinder that reads values from the
 * child. DoAction validates its arguments and throws on each failed check, then gets the preferred
 * path type from TagDescriptorLocator and the name pairs from TagBinder.GetPairs. CheckAction runs
 * similar checks but returns false instead of throwing for self-binding, a read-only parent, or
 * owners in trees of different types. It finally asks the locator whether the preferred path type
 * is supported.
 */
using System;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding.Design
{
  public class TagBindHelper : CustomActionBase
  {
    public override void DoAction(object parent, object child, string newName)
    {
      Constraints.CheckNotNull(parent, "parent");
      Constraints.CheckNotNull(child, "child");

      // A tag bound to itself is rejected before any type check.
      if (child == parent)
        throw new ArgumentException(Strings.Tag_bind_self, "parent");

      IReadOnlyState parentState = parent as IReadOnlyState;
      
      // A parent reporting its TagBinder property as read-only cannot be rebound.
      if (parentState != null && parentState.GetPropertyReadOnlyState("TagBinder"))
        throw new ArgumentException(Strings.Tag_is_read_only, "parent");

      TagDescriptor parentDescriptor = parent as TagDescriptor;
      if(parentDescriptor == null)
        throw new ArgumentNullException("parent", Strings.Argument_must_have_TagDescriptor_type);

      TagDescriptor childDescriptor = child as TagDescriptor;

      if(childDescriptor == null)
        throw new ArgumentNullException("child", Strings.Argument_must_have_TagDescriptor_type);

      PathType pathType = TagDescriptorLocator.GetPreferredPathType(parentDescriptor, childDescriptor);
      
      StringPair[] pairs = TagBinder.GetPairs(parentDescriptor, childDescriptor);
      // With no pairs the parent keeps whatever TagBinder it already had.
      if(pairs.Length== 0) return;
      
      // Any earlier binder is replaced; the child is located relative to the parent using the
      // preferred path type, and values flow from the child to the parent.
      parentDescriptor.TagBinder = new TagBinder(
        TagDescriptorLocator.Load(childDescriptor, parentDescriptor, pathType),
        pairs,
        DataExchangeDirection.GetFromRemote,
        new ExchangeStrategy()
      );
    }

    public override bool CheckAction(object parent, object child)
    {
      return CheckAction(parent, child, true);
    }

    /// <summary>
    /// Passing false for testReadOnly skips the read-only check, so only the structural checks
    /// decide the result.
    /// </summary>
    public static bool CheckAction(object parent, object child, bool testReadOnly)
    {
      Constraints.CheckNotNull(parent, "parent");
      Constraints.CheckNotNull(child, "child");
      
      if (child == parent) 
        return false;
      
      if (testReadOnly)
      {
        IReadOnlyState parentState = parent as IReadOnlyState;

        if (parentState != null && parentState.GetPropertyReadOnlyState("TagBinder"))
          return false;
      }
     
      TagDescriptor parentDescriptor = parent as TagDescriptor;

      if (parentDescriptor == null)
        throw new ArgumentNullException("parent", Strings.Argument_must_have_TagDescriptor_type);

      // Unlike parent, child is cast directly, so it must already be a TagDescriptor.
      TagDescriptor childDescriptor = (TagDescriptor)child;
      Trees.ObjectTreeNode currentNs = childDescriptor.Owner.Owner as Trees.ObjectTreeNode;
      Trees.ObjectTreeNode destinationNs = parentDescriptor.Owner.Owner as Trees.ObjectTreeNode;

      // Tree type ids are compared only when both owners' owners are tree nodes; otherwise the
      // decision falls to the path type check.
      if (currentNs != null && destinationNs != null && currentNs.Tree.TypeId != destinationNs.Tree.TypeId)
        return false;

      return TagDescriptorLocator.IsPathTypeSupported(parentDescriptor, child, TagDescriptorLocator.GetPreferredPathType(parentDescriptor, child));
    }

    protected override string OperationName
    {
      get
      {
        return Strings.TagBindingCreated;
      }
    }
	}
}
