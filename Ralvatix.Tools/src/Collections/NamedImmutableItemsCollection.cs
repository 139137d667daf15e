/*
 * Keeps a list of uniquely named items plus the name of a default item, and records each insert,
 * replace, remove, clear and default change as an undo transaction obtained from the UndoPolicy in
 * ExternalServices. Each override checks the read-only state, validates, opens a transaction,
 * applies the base change, adjusts the default, raises an event and commits. The default follows
 * the contents: the first item added becomes the default, a replaced default takes the new item's
 * name, and a removed default passes to the first remaining item. These default adjustments are
 * skipped while the undo manager is in an operation.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Strings = Ralvatix.Tools.Resources.Strings;

namespace Ralvatix.Tools.Collections
{
  /// <summary>
  /// Named collection of uniquely named items with a default item. Changes are recorded for undo.
  /// </summary>
  [Serializable]
  public class NamedImmutableItemsCollection<ItemType> : 
    Collection<ItemType>, IDirtyState, INamedItemCollection
    where ItemType : class, Ralvatix.Tools.INamed
  {
    /// <summary>
    /// The handlers are not serialized, so subscribers must attach again after deserialization.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler DefaultOptionsChanged;
    [field: NonSerialized]
    public event CollectionChangeEventHandler OptionsChanged;

    private string m_defaultItem = string.Empty;
    [Browsable(false)]
    public string DefaultItem
    {
      get { return m_defaultItem; }
      set
      {
        Constraints.CheckNotIsReadOnly(TypeUtilities.GetService<IReadOnlyState>(ExternalServices).IsReadOnly);
        // Setting the current value again returns before any undo record is made or event is
        // raised.
        if (m_defaultItem.Equals(value)) return;
        // An empty value clears the default without a lookup; during an undo operation, the name
        // is not checked against the current contents.
        if (!string.IsNullOrEmpty(value) && !UndoManager.Instance.IsInOperation)
          Constraints.CheckNameExist(value, this, "value");
        // The transaction receives the old value; when the policy yields no transaction, the
        // change is still applied but nothing is committed.
        using (UndoServices.Transaction transaction = PropertyCommand<string>.CreateTransaction(TypeUtilities.GetService<UndoPolicy>(ExternalServices), DefaultItemChangedString, this, "DefaultItem", m_defaultItem))
        {
          m_defaultItem = value;
          OnDefaultItemChanged();
          if (transaction != null) transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Not serialized, so it is empty after deserialization until it is set again; every change
    /// looks up its services through this provider.
    /// </summary>
    [NonSerialized]
    private IServiceProvider m_externalServices;
    [Browsable(false)]
    public IServiceProvider ExternalServices
    {
      get { return m_externalServices; }
      set { m_externalServices = value; }
    }

    /// <summary>
    /// These undo descriptions are virtual so derived collections can change the wording; the item
    /// variants are formatted with the item's name.
    /// </summary>
    protected virtual string DefaultItemChangedString
    {
      get { return Strings.DefaultItemChanged; }
    }

    protected virtual string ItemAddedString
    {
      get { return Strings.ItemAdded; }
    }

    protected virtual string ItemChangedString
    {
      get { return Strings.ItemChanged; }
    }

    protected virtual string ItemRemovedString
    {
      get { return Strings.ItemRemoved; }
    }

    protected virtual string ItemsClearedString
    {
      get { return Strings.ItemsCleared; }
    }

    protected override void InsertItem(int index, ItemType item)
    {
      Constraints.CheckNotIsReadOnly(TypeUtilities.GetService<IReadOnlyState>(ExternalServices).IsReadOnly);
      this.ValidateInsert(index, item);
      Constraints.CheckNameNotExist(item.Name, this, "item");
      using (UndoServices.Transaction transaction = CollectionCommand<ItemType>.CreateTransaction(TypeUtilities.GetService<UndoPolicy>(ExternalServices), StringUtilities.Format(ItemAddedString, item.Name), this, index, item, CollectionChangeAction.Add))
      {
        base.InsertItem(index, item);
        // Example: adding 'A' to an empty collection makes Count 1 and DefaultItem 'A'; this
        // nested setter opens its own transaction inside the insert transaction.
        if (!UndoManager.Instance.IsInOperation && Items.Count == 1)
          this.DefaultItem = item.Name;
        OnItemsChanged(item, CollectionChangeAction.Add);
        if (transaction != null) transaction.Commit();
      }
    }

    protected override void SetItem(int index, ItemType item)
    {
      Constraints.CheckNotIsReadOnly(TypeUtilities.GetService<IReadOnlyState>(ExternalServices).IsReadOnly);
      Constraints.CheckNameNotExist(item.Name, this, index, "item");
      this.ValidateSet(index, item);
      ItemType currentItem = Items[index];
      using (UndoServices.Transaction transaction = CollectionCommand<ItemType>.CreateTransaction(TypeUtilities.GetService<UndoPolicy>(ExternalServices), StringUtilities.Format(ItemChangedString, currentItem.Name), this, index, currentItem, item))
      {
        base.SetItem(index, item);
        if (!UndoManager.Instance.IsInOperation)
        {
          // Example: if the default is 'A' and the item at that index is replaced by 'B',
          // DefaultItem becomes 'B'.
          if (currentItem.Name.Equals(DefaultItem))
            this.DefaultItem = item.Name;
        }
        // The event carries the replaced item, not the new one.
        OnItemsChanged(currentItem, CollectionChangeAction.Refresh);
        if (transaction != null) transaction.Commit();
      }
    }

    protected override void RemoveItem(int index)
    {
      Constraints.CheckNotIsReadOnly(TypeUtilities.GetService<IReadOnlyState>(ExternalServices).IsReadOnly);
      this.ValidateRemove(index);
      ItemType item = Items[index];
      using (UndoServices.Transaction transaction = CollectionCommand<ItemType>.CreateTransaction(TypeUtilities.GetService<UndoPolicy>(ExternalServices), StringUtilities.Format(ItemRemovedString, item.Name), this, index, item, CollectionChangeAction.Remove))
      {
        base.RemoveItem(index);
        // Example: with items A, B and C and default B, removing index 1 sets the default to A;
        // removing the only item leaves an empty default.
        if (!UndoManager.Instance.IsInOperation && item.Name.Equals(DefaultItem))
        {
          if (Items.Count > 0)
            this.DefaultItem = Items[0].Name;
          else
            this.DefaultItem = string.Empty;
        }
        OnItemsChanged(item, CollectionChangeAction.Remove);
        if (transaction != null) transaction.Commit();
      }
    }

    protected override void ClearItems()
    {
      Constraints.CheckNotIsReadOnly(TypeUtilities.GetService<IReadOnlyState>(ExternalServices).IsReadOnly);
      // Items are removed from the end through RemoveItem, so each removal is recorded and the
      // default moves as items go, all grouped in one sequence. Example: with A, B and C and
      // default A, the loop removes C, then B, then A, leaving an empty default.
      using (UndoServices.TransactionSequence transaction = TransactionSequence.Create(TypeUtilities.GetService<UndoPolicy>(ExternalServices), ItemsClearedString))
      {
        int count = Items.Count;
        while (count > 0)
        {
          RemoveItem(count - 1);
          count = Items.Count;
        }
        if (transaction != null) transaction.Commit();
      }
    }

    /// <summary>
    /// Both change-event helpers set this flag and nothing here clears it; because it is not
    /// serialized, a deserialized collection starts with it false.
    /// </summary>
    [Browsable(false)]
    public bool IsDirty
    {
      get { return m_isDirty; }
      set { m_isDirty = value; }
    }
    [NonSerialized]
    private bool m_isDirty = false;

    object INamedItemCollection.this[string name]
    {
      get { return this[name]; }
      set { this[name] = (ItemType)value; }
    }

    /// <summary>
    /// Gets or sets the item with the specified name.
    /// </summary>
    public ItemType this[string name]
    {
      get
      {
        int idx = IndexByName(name);
        if (idx != -1) return Items[idx];
        return null;
      }
      set
      {
        // An unknown name gives index -1, which SetItem's validation rejects, whereas the getter
        // returns null for an unknown name.
        this.SetItem(IndexByName(name), value);
      }
    }

    /// <summary>
    /// Linear scan with case-sensitive ordinal string Equals that returns the first match, or -1
    /// when no name matches.
    /// </summary>
    public int IndexByName(string name)
    {
      for (int i = 0; i < Items.Count; ++i)
      {
        if (Items[i].Name.Equals(name))
          return i;
      }

      return -1;
    }

    public string NameByIndex(int index)
    {
      return Items[index].Name;
    }

    private void OnDefaultItemChanged()
    {
      // The collection is marked dirty before the handlers run, so they already see it as changed.
      IsDirty = true;
      var handler = DefaultOptionsChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs("DefaultItem"));
    }

    private void OnItemsChanged(ItemType item, CollectionChangeAction action)
    {
      IsDirty = true;
      var handler = OptionsChanged;
      if (handler != null)
        handler(this, new CollectionChangeEventArgs(action, item));
    }
  }
}
