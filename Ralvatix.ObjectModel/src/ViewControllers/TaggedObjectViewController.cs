/*
 * View controller for tree nodes that hold a TaggedObject, reached through the node's
 * StoredObject. SmallIconIndex picks among icons that InitializePrototype registers, so those
 * indices only mean something once the prototype has been initialized. IsVerbEnabledImpl gates the
 * create and task verbs on the model item not being read-only. It also disables copy-to-buffer for
 * large subtrees, using GetChildNodes and CheckChildNodesCount to count descendants through a
 * shared counter. DoVerbImpl routes the verb ids declared at the end of the class to private
 * handlers that delegate to helpers, forms and wizards. The IChildItemsProvider members expose the
 * object's presentations, tags, scripts, notifications and child nodes, and subscribe or
 * unsubscribe change handlers for each kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.ViewControllers
{
  /// <summary>
  /// Defines a view controller for <link TaggedObject, objects>.
  /// </summary>
  public class TaggedObjectViewController : TaggedObjectHolderTreeNodeViewController, IChildItemsProvider
  {
    #region TraceSource implementation

    /// <summary>
    /// Gets TraceSource.
    /// </summary>
    /// <value>Trace source.</value>
    protected override TraceSource TraceSource
    {
      // Trace output for this controller goes to the object model's shared log source.
      get { return ObjectModelLog.Trace; }
    }

    #endregion
  

    /// <summary>
    /// Virtual so a derived controller can supply a different wizard; a new wizard is built on each
    /// call.
    /// </summary>
    public virtual NewTaggedObjectWizard GetCreateFromLibraryWizard(TaggedObjectHolderTreeNode libraryNode)
    {
      return new CreateFromLibraryTaggedObjectWizard(libraryNode);
    }

    #region Public Overriden Members

    #region SmallIconIndex

    /// <summary>
    /// Indices returned by RegisterSmallIcon in InitializePrototype; until then they hold zero.
    /// </summary>
    private int m_libraryObjectIconIndex;
    private int m_protectedObjectIconIndex;
    private int m_objectIconIndex;
    private int m_protectedLibraryObjectIconIndex;
    /// <summary>
    /// Gets the small icon index relative to the value returned by the <link ObjectViewController.GetSmallIcons method, SmallIcons> method.
    /// </summary>
    /// <value>A zero=based index into a container of small icons. Default value is -1, representing the controller has not small icon assigned.</value>
    public override int SmallIconIndex
    {
      get
      {
        // The checks run in a fixed order: library-linked objects first, then protection, then
        // folders. For example, a protected folder with no library locator gets the protected
        // object icon, not the folder icon, because the protection check comes before IsFolder.
        if (TaggedObject.LibraryPartLocator != null)
        {
          // ModelItem must implement ITaggedObjectTreeNode; the direct cast throws otherwise.
          if (((ITaggedObjectTreeNode) ModelItem).IsProtected)
            return m_protectedLibraryObjectIconIndex;

          return m_libraryObjectIconIndex;
        }

        if (((ITaggedObjectTreeNode) ModelItem).IsProtected)
          return m_protectedObjectIconIndex;

        // Folders fall back to the icon resolved by the base controller.
        if (ModelItemAsObjectTreeNode.IsFolder)
          return base.SmallIconIndex;

        return m_objectIconIndex;
      }
    }
    #endregion 

    /// <summary>
    /// Gets a value indicating whether IsVerbEnabled  returns true.
    /// </summary>
    /// <param name="verb">The verb to query.</param>
    /// <returns><b>true</b> if IsVerbEnabledImpl is enabled;<b>false</b> otherwise.</returns>
    protected override bool IsVerbEnabledImpl(Verb verb)
    {
      if (verb == null)
        throw new ArgumentNullException("verb", Strings.ArgumentNull);

      // These six verbs depend only on whether the model item is read-only; the base check is not
      // consulted for them.
      if (verb.Id == CreateTagVerbId || verb.Id == CreatePresentationVerbId || verb.Id == CreateNotificationVerbId || verb.Id == CreateScriptVerbId || verb.Id == RebindingTagsId || verb.Id == TuningMnemosId)
        return IsModelItemReadOnly == false;

      // Edit access settings is decided here only in design mode; outside it the verb falls
      // through to the base check.
      if(verb.Id == EditAccessSettingsVerbId && ((IProjectItemBoundObject) ModelItem).IsDesignMode)
        return IsModelItemReadOnly == false;

			// Copy to buffer is refused once the subtree count reaches the limit; otherwise the
			// base check still decides.
			if (verb.Id == CopyToBufferVerbId)
			{
        bool isChildsAllowed = CheckChildNodesCount();
        if (!isChildsAllowed)
          return false;
			}
    
      return base.IsVerbEnabledImpl(verb);
    }

    /// <summary>
    /// Running count shared by GetChildNodes and CheckChildNodesCount. It is reset at the start of
    /// each check, so it is only valid right after one.
    /// </summary>
    private int m_nodesCount;
    /// <summary>
    /// Upper bound on counted nodes for copy to buffer: a count of 255 still enables the verb, and
    /// 256 disables it.
    /// </summary>
    private const int MaxCopyItemsCount = 256;

    protected TaggedObject TaggedObject
    {
      get 
      { 
        // Casts the node's StoredObject on each access; it throws if the stored object is not a
        // TaggedObject.
        return (TaggedObject) ((ITaggedObjectTreeNode) ModelItem).StoredObject;
      }
    }

    /// <summary>
    /// Lazy pre-order walk: each node is counted and yielded before its children, and nothing is
    /// counted until the sequence is enumerated.
    /// </summary>
    private IEnumerable<ObjectTreeNode> GetChildNodes(ObjectTreeNode parentNode)
    {
      m_nodesCount++;
      yield return parentNode;
      // The limit is checked once before a node's children are walked, so it stops descent into
      // deeper levels but not the current loop. For example, a node with 300 leaf children is
      // checked at count 1, then all 300 children are counted, ending at 301.
      if(m_nodesCount < MaxCopyItemsCount)
      	foreach(ObjectTreeNode child in parentNode.Nodes)
        {
          foreach(ObjectTreeNode grandChild in GetChildNodes(child))
          {
            yield return grandChild;
          }
        }
    }

    private bool CheckChildNodesCount()
    {
      // Cleared so that counts from an earlier check do not carry over.
      m_nodesCount = 0;
      List<ObjectTreeNode> all = new List<ObjectTreeNode>();
      // Only the model item's descendants are counted, not the model item itself; null direct
      // children are skipped and not counted.
      foreach (ObjectTreeNode child in ModelItemAsObjectTreeNode.Nodes)
      {
        if (child == null)
          continue;
        
        IEnumerable<ObjectTreeNode> list = GetChildNodes(child);
        // AddRange enumerates the lazy walk to its end, which is what advances m_nodesCount.
        all.AddRange(list);        
      }
      // Descent only stops after the counter has reached the limit, so a truncated walk still
      // gives false. For example, three children with two children each give 9 counted nodes, and
      // the verb stays enabled.
      if(m_nodesCount < MaxCopyItemsCount)
        return true;
      return false;
    }

    /// <summary>
    /// Performs an action of the controller when called by the view.
    /// </summary>
    /// <param name="verbId">The id of the verb to perform.</param>
    protected override void DoVerbImpl(Guid verbId)
    {
      // The else-if chain means at most one local handler runs for a given id.
      if(verbId == CreateTagVerbId)
        DoCreateTagVerb();
      else if (verbId == CreatePresentationVerbId)
        DoCreatePresentationVerb();
      else if (verbId == CreateNotificationVerbId)
        DoCreateNotificationVerb();
      else if (verbId == CreateScriptVerbId)
        DoCreateScriptVerb();
      else if (verbId == RebindingTagsId)
        RebindTags();
      else if (verbId == TuningMnemosId)
        TuningMnemos();

      // The base implementation runs for every id, including those handled above, after the local
      // handler.
      base.DoVerbImpl(verbId);
    }

    protected override DragDropEffects GetAllowedDragDropEffects(object modelItem)
    {
      DragDropEffects result = base.GetAllowedDragDropEffects(modelItem);
      // These four item kinds get Copy and Move added on top of the base effects; any other item
      // keeps the base result unchanged.
      if( modelItem is IPresentation || modelItem is INotification || modelItem is TagDescriptor || modelItem is ScriptDescriptor)
      {
        result |= (DragDropEffects.Copy | DragDropEffects.Move);
      }

      return result;
    }

      #region IChildItemsProvider Members

    IList<Filter> IChildItemsProvider.GetSupportedChildItems()
    {

      // A new list is built on each call, always in this order.
      IList<Filter> items = new List<Filter>
      {
        new PresentationFilter(),
        new TagDescriptorFilter(),
        new ScriptDescriptorFilter(),
        new NotificationFilter(),
        new TaggedObjectFilter()
      };
      return items;
    }

    IList IChildItemsProvider.GetChildItems(Filter filter)
    {
      // The tagged object filter returns the child tree nodes; the other four return the stored
      // object's collections, and any other filter gets null.
      if (filter is TaggedObjectFilter)
        return ModelItemAsObjectTreeNode.Nodes;
      if (filter is PresentationFilter)
        return ((TaggedObject) TaggedObject).Presentations;
      if (filter is NotificationFilter)
        return ((TaggedObject) TaggedObject).Notifications;
      if (filter is TagDescriptorFilter)
        return ((TaggedObject) TaggedObject).TagDescriptors;
			if (filter is ScriptDescriptorFilter)
				return ((TaggedObject)TaggedObject).ScriptDescriptors;
      return null;
    }

    Guid IChildItemsProvider.GetNewCommandVerbId(Filter filter)
    {
      if (filter is PresentationFilter)
        return CreatePresentationVerbId;
      if (filter is NotificationFilter)
        return CreateNotificationVerbId;
      if (filter is TagDescriptorFilter)
        return CreateTagVerbId;
			if (filter is ScriptDescriptorFilter)
				return CreateScriptVerbId;

      // Any other filter, TaggedObjectFilter included, is passed on to GetNewCommandVerbId.
      return GetNewCommandVerbId(filter);
    }

    // The tree whose NodesChanged was subscribed, so that the handler is removed from it also
    // after the node has left the tree.
    private ObjectTree m_subscribedTree;

    void IChildItemsProvider.ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action,
                              CollectionChangeEventHandler eventHandler)
    {       
      // A node not yet attached to a tree subscribes nothing.
      if(ModelItemAsObjectTreeNode.Tree==null && action == CollectionChangeAction.Add)
        return;
     
      // Only Add and Remove are handled; any other action changes no subscription.
      if (action == CollectionChangeAction.Add)
      {
        if (filter is TaggedObjectFilter)
        {
          // Recorded on each Add, replacing any earlier tree, so Remove unsubscribes only from the
          // last recorded tree.
          m_subscribedTree = ModelItemAsObjectTreeNode.Tree;
          m_subscribedTree.NodesChanged +=eventHandler;
        }
        else if (filter is PresentationFilter)
          ((TaggedObject) TaggedObject).PresentationsChanged += eventHandler;
        else if (filter is NotificationFilter)
          ((TaggedObject) TaggedObject).NotificationsChanged += eventHandler;
        else if (filter is TagDescriptorFilter)
          ((TaggedObject) TaggedObject).TagDescriptorsChanged += eventHandler;
				else if (filter is ScriptDescriptorFilter)
					((TaggedObject)TaggedObject).ScriptDescriptorsChanged += eventHandler;
      }
      else if (action == CollectionChangeAction.Remove)
      {
        // Remove is not subject to the tree check above, so it runs even for a detached node.
        if (filter is TaggedObjectFilter)
        {
          // There is nothing to remove if no Add for this filter has recorded a tree.
          if (m_subscribedTree != null)
            m_subscribedTree.NodesChanged -= eventHandler;
        }
        else if (filter is PresentationFilter)
          ((TaggedObject) TaggedObject).PresentationsChanged -= eventHandler;
        else if (filter is NotificationFilter)
          ((TaggedObject) TaggedObject).NotificationsChanged -= eventHandler;
        else if (filter is TagDescriptorFilter)
          ((TaggedObject) TaggedObject).TagDescriptorsChanged -= eventHandler;
				else if (filter is ScriptDescriptorFilter)
					((TaggedObject)TaggedObject).ScriptDescriptorsChanged -= eventHandler;
      }
    }
    #endregion

    protected override void UpdateObjectsForPropertiesList(IList objects)
    {
      base.UpdateObjectsForPropertiesList(objects);
      // Appended after whatever the base added, so the property list covers both the base entries
      // and the stored TaggedObject.
      objects.Add(((ITaggedObjectTreeNode)ModelItem).StoredObject);
    }

    protected override void InitializePrototype()
    {
      // Icons are registered before base.InitializePrototype runs; the returned indices feed
      // SmallIconIndex.
      m_libraryObjectIconIndex = RegisterSmallIcon(LR.GetIcon("TaggedObjectLinked.ico"));
      m_protectedLibraryObjectIconIndex = RegisterSmallIcon(LR.GetIcon("TaggedObjectLinkedProtected.ico"));
      m_objectIconIndex = RegisterSmallIcon(LR.GetIcon("TaggedObject.ico"));
      m_protectedObjectIconIndex = RegisterSmallIcon(LR.GetIcon("TaggedObjecProtected.ico"));

      // The four create verbs are the ones GetNewCommandVerbId maps filters to; the two task verbs
      // go to OriginalTasksCommandVerbs.
      OriginalNewCommandVerbs.Add(new Verb(CreatePresentationVerbId, Strings.New_presentation, Strings.New_presentation_desc));
      OriginalNewCommandVerbs.Add(new Verb(CreateTagVerbId, Strings.New_tag, Strings.New_tag_desc));
      OriginalNewCommandVerbs.Add(new Verb(CreateNotificationVerbId, Strings.New_notification, Strings.New_notification_desc));
      OriginalNewCommandVerbs.Add(new Verb(CreateScriptVerbId, Strings.New_script, Strings.New_script_desc));
      OriginalTasksCommandVerbs.Add(new Verb(RebindingTagsId, Strings.RebindingTags, Strings.RebindingTagsDescription));
			OriginalTasksCommandVerbs.Add(new Verb(TuningMnemosId, Strings.TuningMnemos, Strings.TuningMnemosDescription));
			
			

      base.InitializePrototype();
    }

    #endregion

    #region Verb Handlers

    /// <summary>
    /// Fixed verb identifiers matched in IsVerbEnabledImpl, DoVerbImpl and the IChildItemsProvider
    /// members.
    /// </summary>
    public static readonly Guid CreateTagVerbId = new Guid("{794B1E8B-83E7-4543-8997-8F1EEC2372E6}");
    public static readonly Guid CreatePresentationVerbId = new Guid("{4F73832A-1C63-446C-82F8-D2C10DF7040F}");
    public static readonly Guid CreateNotificationVerbId = new Guid("{17D95F15-9629-4ca5-9EF2-05C473DB089C}");
    public static readonly Guid CreateScriptVerbId = new Guid("{998B8589-2C26-416A-972A-AB2E8A4777C5}");
    public static readonly Guid RebindingTagsId = new Guid("{4150D43C-A026-46e1-B13C-8F99B7F3BCE6}");
    private void DoCreateTagVerb()
    {
      ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)ModelItem;
      AddNewTagDescriptorHelper.Create(node);
    }
		public static readonly Guid TuningMnemosId = new Guid("{1ECB0ADB-3D72-42ED-82F0-FFF369421C56}");

    private void DoCreatePresentationVerb()
    {
      ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)ModelItem;
      AddNewPresentationHelper.Create(node);
    }

    private void DoCreateNotificationVerb()
    {
      ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)ModelItem;
      AddNewNotificationHelper.Create(node);
    }

    private void DoCreateScriptVerb()
    {
      ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)ModelItem;
      // Unlike the other create handlers, the script helper receives the node's StoredObject
      // rather than the node.
      AddNewScriptDescriptorHelper.Create(node.StoredObject);
    }    

    private void RebindTags()
    {
    	// This is a direct cast: a model item of another type throws here, and the null check only
    	// covers a null model item.
    	ObjectTreeNode objectNode = (ObjectTreeNode) ModelItem;
      if (objectNode != null)
      {
        // The form is shown modally and disposed by the using block once the dialog returns.
        using (TagRebindingForm form = new TagRebindingForm(objectNode))
        {
          form.ShowDialog();
        }
      }
    }

    private void TuningMnemos()
    {
      // Returns without action when the model item is not a TaggedObjectHolderTreeNode or no
      // wizard for ILibraryObjectTransformSupport is found.
      var node = ModelItem as TaggedObjectHolderTreeNode;
      if(node==null)
        return;
      ILibraryObjectTransformSupport wizard =
        WizardExtension.GetWizard(typeof (ILibraryObjectTransformSupport)) as ILibraryObjectTransformSupport;
      if(wizard==null)
        return;
      wizard.Activate(node,true,false);
    }
    #endregion
  }
}
