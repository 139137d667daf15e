/*
 * Turns designer views into report items and back, using IViewPresenterMapService to go from a
 * view to its presenter's ReportItem. Serialize has two paths. A single view is added to the
 * in-memory list tied to its store, while a collection is reduced to its top-level items and
 * written into the ReportSerializationStore as XML. Deserialize prefers the in-memory list and
 * falls back to the store's XML. It clones each item, creates a new view through IDesignerHost,
 * registers the view and presenter, and passes the clone to IDeserializationActionService. Stream
 * loading and the member and absolute variants throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Runtime.CompilerServices;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.Designer {
  /// <summary>
  /// Для дизайнера. 
  /// </summary>
  internal class ReportComponentSerializationService : ComponentSerializationService {
    /// <summary>
    /// These are public delegate fields, not events. They are raised before and after each
    /// InternalDeserialize run.
    /// </summary>
    public EventHandler DeserializationBegin;
    public EventHandler DeserializationEnd;

    private readonly IServiceProvider m_serviceProvider;
    /// <summary>
    /// Holds the list of the most recently created store. Serialize uses it when a store has no
    /// list of its own in the table.
    /// </summary>
    private List<ReportItem> m_reportItemsList;
    /// <summary>
    /// ConditionalWeakTable holds each store weakly, so a store's item list lives only as long as
    /// the store.
    /// </summary>
    private readonly ConditionalWeakTable<SerializationStore, List<ReportItem>> m_storeItemsLists =
      new ConditionalWeakTable<SerializationStore, List<ReportItem>>();

    public ReportComponentSerializationService()
      : this(null) {
    }

    public ReportComponentSerializationService(IServiceProvider provider) {
      m_serviceProvider = provider;
    }

    /// <summary>
    /// Each new store gets its own item list that single-object Serialize calls add to. Deserialize
    /// later reads that store's list instead of the store.
    /// </summary>
    public override SerializationStore CreateStore() {
      // Each call replaces the fallback list, so a store made outside CreateStore adds its items
      // to the newest store's list.
      m_reportItemsList = new List<ReportItem>();
      ReportSerializationStore newStore = new ReportSerializationStore();
      m_storeItemsLists.Add(newStore, m_reportItemsList);
      return newStore;
    }

    public override SerializationStore LoadStore(Stream stream) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// The service provider must supply IViewPresenterMapService, or this method throws
    /// ReportingException before it looks at the value.
    /// </summary>
    public override void Serialize(SerializationStore store, object value) {
      IViewPresenterMapService viewPresenterMapService =
        (IViewPresenterMapService) m_serviceProvider.GetService(typeof(IViewPresenterMapService));
      if (viewPresenterMapService == null) {
        throw new ReportingException(string.Format(Strings.ServiceNotFound, "IViewPresenterMapService"));
      }

      ReportItem reportItem = GetReportItem(viewPresenterMapService, value);
      if (reportItem != null) {
        List<ReportItem> storeItems;
        if (!m_storeItemsLists.TryGetValue(store, out storeItems)) {
          storeItems = m_reportItemsList;
        }
        // Single items are only added to the list here. They are not written as XML, and
        // duplicates are kept.
        storeItems.Add(reportItem);
        return;
      }

      // A value that is neither a mapped view nor a collection is ignored.
      ICollection items = value as ICollection;
      if (items == null)
        return;

      List<ReportItem> selectedItems = new List<ReportItem>();

      foreach (object item in items) {
        ReportItem reportItemInList = GetReportItem(viewPresenterMapService, item);
        if (reportItemInList != null) {
          selectedItems.Add(reportItemInList);
        }
      }

      // Items nested inside another selected container are dropped, because copying the container
      // brings them along.
      List<ReportItem> itemsForSerialization = RemoveChaildItems(selectedItems);

      // The store must be a ReportSerializationStore, or the cast throws. Each write replaces the
      // XML written before.
      ReportSerializationStore reportStore = (ReportSerializationStore) store;
      reportStore.WriteReportItems(itemsForSerialization);
    }

    /// <summary>
    /// Returns null at the first broken link: no view interface, no map entry, a null presenter, or
    /// a presenter item that is not a ReportItem.
    /// </summary>
    private static ReportItem GetReportItem(IViewPresenterMapService mapService, object obj) {
      IModelItemView view = obj as IModelItemView;
      if (view == null) {
        return null;
      }
      if (!mapService.ViewPresenterMap.ContainsKey(view)) {
        return null;
      }
      ModelItemPresenter presenter = mapService.ViewPresenterMap[view];
      if (presenter == null) {
        return null;
      }

      return presenter.Item as ReportItem;
    }

    public override void SerializeAbsolute(SerializationStore store, object value) {
      throw new NotSupportedException();
    }

    public override void SerializeMember(SerializationStore store, object owningObject, MemberDescriptor member) {
      throw new NotSupportedException();
    }

    public override void SerializeMemberAbsolute(SerializationStore store, object owningObject,
      MemberDescriptor member) {
      throw new NotSupportedException();
    }

    public override ICollection Deserialize(SerializationStore store) {
      // Both overloads ignore the container. The designer host that the service provider supplies
      // creates the components.
      return InternalDeserialize((ReportSerializationStore) store);
    }

    public override ICollection Deserialize(SerializationStore store, IContainer container) {
      return InternalDeserialize((ReportSerializationStore) store);
    }

    /// <summary>
    /// инстанцирует из XML дизайнера (через ReportSerializationStore) коллекцию контролов для вставки 
    /// в дизайнер
    /// </summary>
    private ArrayList InternalDeserialize(ReportSerializationStore store) {
      OnDeserializationBegin();

      // The in-memory list from single-object Serialize calls takes priority; the store's XML is
      // read only when the store has no such list of its own or it is empty.
      List<ReportItem> reportItems;
      // TryGetValue leaves the list null for a store that was not created by CreateStore.
      m_storeItemsLists.TryGetValue(store, out reportItems);
      // Example: a store holding [Panel] in memory and other items in its XML yields only Panel.
      // An empty list reads the XML instead, and empty XML gives null and then an empty result.
      reportItems = reportItems == null || reportItems.Count == 0
        ? store.ReadReportItems()
        : RemoveChaildItems(reportItems);

      ArrayList resultItems = new ArrayList();
      if (reportItems != null && reportItems.Count > 0) {
        // The services are looked up only when there are items to create, so an empty store never
        // needs them.
        IDesignerHost host = (IDesignerHost) m_serviceProvider.GetService(typeof(IDesignerHost));
        if (host == null) {
          throw new ReportingException(Strings.HostNotFound);
        }

        IViewPresenterMapService viewPresenterMapService =
          (IViewPresenterMapService) m_serviceProvider.GetService(typeof(IViewPresenterMapService));
        if (viewPresenterMapService == null) {
          throw new ReportingException(string.Format(Strings.ServiceNotFound, "IViewPresenterMapService"));
        }

        // обработчик действия вставки контрола
        IDeserializationActionService actionService =
          (IDeserializationActionService) m_serviceProvider.GetService(typeof(IDeserializationActionService));
        if (actionService == null) {
          throw new ReportingException(string.Format(Strings.ServiceNotFound, "IDeserializationActionService"));
        }

        // The stored item is not changed. Each pass works on a fresh clone with its identification
        // reset, so the same store can be deserialized more than once.
        foreach (ReportItem reportItem in reportItems) {
          // создаем новый вью
          IReportItemView reportControl =
            (IReportItemView) host.CreateComponent(MVPRegistrator.GetView(reportItem));

          // The view is created from the original item's type before cloning, through
          // MVPRegistrator.GetView.
          ReportItem newReportItem = (ReportItem) reportItem.Clone();
          newReportItem.ResetIdentification();

          ModelItemPresenter presenter =
            MVPRegistrator.CreatePresenter(newReportItem,
              (IModelItemView) reportControl,
              m_serviceProvider);

          // добавляем его в мапу для последующего чтения из провойдрз
          viewPresenterMapService.ViewPresenterMap.Add((IModelItemView) reportControl, presenter);
          // отвечаем за дальнейшее добавление контрола
          actionService.DoAction(newReportItem);

          resultItems.Add(reportControl);
        }
      }
      // If a lookup above throws, DeserializationEnd is not raised.
      OnDeserializationEnd();

      return resultItems;
    }

    public override void DeserializeTo(SerializationStore store, IContainer container, bool validateRecycledTypes,
      bool applyDefaults) {
      throw new NotSupportedException();
    }

    protected virtual void OnDeserializationBegin() {
      EventHandler toPerform = DeserializationBegin;
      if (toPerform != null) {
        toPerform(this, EventArgs.Empty);
      }
    }

    protected virtual void OnDeserializationEnd() {
      EventHandler toPerform = DeserializationEnd;
      if (toPerform != null) {
        toPerform(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Counts how often each item occurs, sets the count to zero for anything nested at any depth
    /// inside a listed container, and then rebuilds the list by count. Example: [Panel, Label in
    /// Panel, Label] gives Panel:1 and Label:2, Label drops to 0, and the result is [Panel]. The
    /// output follows dictionary order, not input order.
    /// </summary>
    private static List<ReportItem> RemoveChaildItems(IEnumerable<ReportItem> modelItems) {
      Dictionary<ReportItem, int> map = new Dictionary<ReportItem, int>();
      // подсчитываем кол-во вхождений каждого ReportItem в list
      foreach (ReportItem control in modelItems) {
        if (map.ContainsKey(control)) {
          map[control]++;
        }
        else {
          map[control] = 1;
        }
      }
      // если ReportItem - container, вложенные элементы которого есть в list, устанавливаем для них кол-во вхождений в 0
      ReportItem[] items = new ReportItem[map.Keys.Count];
      // The keys are copied first because RemoveItemsInContainer writes to the map, and changing a
      // dictionary while enumerating its keys throws.
      map.Keys.CopyTo(items, 0);

      foreach (ReportItem item in items) {
        IReportItemsContainer container = item as IReportItemsContainer;
        if (container == null) continue;
        RemoveItemsInContainer(map, container);
      }

      // заполняем список, но уже без ReportItem, для которых в этом нет необходимости
      List<ReportItem> resList = new List<ReportItem>();
      foreach (KeyValuePair<ReportItem, int> pair in map) {
        // Zero counts add nothing, including entries created only for nested children that were
        // never in the input.
        for (int i = 0; i < pair.Value; i++) {
          resList.Add(pair.Key);
        }
      }
      return resList;
    }

    /// <summary>
    /// Recurses into nested containers, so grandchildren are zeroed as well as direct children.
    /// </summary>
    private static void RemoveItemsInContainer(IDictionary<ReportItem, int> map, IReportItemsContainer container) {
      foreach (ReportItem item in container.ReportItems) {
        map[item] = 0;
        IReportItemsContainer itemContainer = item as IReportItemsContainer;
        if (itemContainer == null) continue;
        RemoveItemsInContainer(map, itemContainer);
      }
    }
  }
}
