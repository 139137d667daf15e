/*
 * The four overridden Collection hooks change the list first and raise CollectionChanged
 * afterwards, so handlers already see the new contents.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationSms
{
  /// <summary>
  /// The settings groups of an SMS notification; every add, remove or replace raises
  /// <see cref="CollectionChanged"/>.
  /// </summary>
  [Serializable]
  public class SettingsInfoCollection : Collection<SettingsInfo>
  {
    /// <summary>
    /// The field-targeted attribute keeps handlers out of serialized data, so subscribers are not
    /// serialized along with the list.
    /// </summary>
    [field: NonSerialized]
    public event CollectionChangeEventHandler CollectionChanged;

    protected override void InsertItem(int index, SettingsInfo item)
    {
      base.InsertItem(index, item);
      OnCollectionChanged(CollectionChangeAction.Add, item);
    }

    protected override void SetItem(int index, SettingsInfo item)
    {
      // The old item is read before it is replaced so that it can be reported; a replace raises
      // Remove and then Add.
      SettingsInfo oldItem = this[index];
      base.SetItem(index, item);
      OnCollectionChanged(CollectionChangeAction.Remove, oldItem);
      OnCollectionChanged(CollectionChangeAction.Add, item);
    }

    protected override void RemoveItem(int index)
    {
      SettingsInfo item = this[index];
      base.RemoveItem(index);
      OnCollectionChanged(CollectionChangeAction.Remove, item);
    }

    protected override void ClearItems()
    {
      base.ClearItems();
      // Clear reports a single Refresh with a null element rather than one Remove for each item.
      OnCollectionChanged(CollectionChangeAction.Refresh, null);
    }

    private void OnCollectionChanged(CollectionChangeAction action, SettingsInfo item)
    {
      CollectionChangeEventHandler handler = CollectionChanged;
      if (handler != null)
        handler(this, new CollectionChangeEventArgs(action, item));
    }
  }
}
