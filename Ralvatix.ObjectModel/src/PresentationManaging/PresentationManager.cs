/*
 * Keeps a project item's presentations in a list wrapped by a PresentationCollection and links
 * each presentation to the owner through RegisterChild and UnregisterChild. After loading, the
 * order of calls matters. Either constructor only parks the stored list and the per-presentation
 * extra data in pending fields. The first read of PresentationList moves the pending presentations
 * in, Initialize builds the collection and registers each one, and OnProjectAssigned hands out the
 * extra data by name. Saving writes only non-library presentations, but it writes extra data for
 * all of them. AssignLibraryPart swaps library presentations in and out as a block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.PresentationManaging
{
    /// <summary>
    /// Менеджер управления представлениями (экранами).
    /// </summary>
    /// <remarks>Представлениями являются экраны, формируемые по исходным данным, находящимся в Базах данных, 
    /// и с использованием исходной графики, отображаются обозревателем на объекте управления в режиме реального времени. 
    /// Для каждого представления в менеджера представлений хранятся данные о, например, типе представления,
    /// расположении представления, конечном представлении и т.п.</remarks>
    [Serializable]
    public class PresentationManager : ProjectItemBoundObject, ICustomSerializable
    {
        #region Object lifecycle

        public PresentationManager()
        {
        }

        #endregion

        #region Private stuff

        #region Constants
        /// <summary>
        /// Serialize writes this value first, and the custom-deserializing constructor checks the
        /// value it reads against it.
        /// </summary>
        private const int Version = 1;
        #endregion

        #region Data members
        /// <summary>
        /// These pending lists are set only by the constructors. EnsureListIsFilled appends them to
        /// m_presentationList and then sets them to null.
        /// </summary>
        private IList m_presentationListForDeserialization = null;
        private IList<Presentation> m_presentationListForDeserialization2 = null;
        private IList<IPresentation> m_presentationList = new List<IPresentation>();
        private PresentationCollection m_presentations;
        /// <summary>
        /// Extra data is keyed by presentation name and then by Guid. It starts as an empty
        /// dictionary and becomes null once it has been applied.
        /// </summary>
        private Dictionary<String, Dictionary<Guid, Object>> m_presetationAdditionalDataDeserialization =
            new Dictionary<String, Dictionary<Guid, Object>>();

        private CollectionChangeEventHandler m_presentationsChangedEventHandlerStorage;

        [Browsable(false)]
        public event CollectionChangeEventHandler PresentationsChanged
        {
            add
            {
                lock (this)
                {
                    m_presentationsChangedEventHandlerStorage += value;
                }
            }
            remove
            {
                lock (this)
                {
                    m_presentationsChangedEventHandlerStorage -= value;
                }
            }
        }
        #endregion

        #region Serialization stuff
        /// <summary>
        /// Any of the three entries may be missing. If both the untyped "PresentationList" and the
        /// typed "PresentationListTyped" are present, EnsureListIsFilled appends the untyped
        /// entries first.
        /// </summary>
        protected PresentationManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info", Ralvatix.ObjectModel.Resources.Strings.ArgumentNull);

            if (SerializationUtilities.IsValueExists("PresentationList", info))
            {
                m_presentationListForDeserialization = (IList)info.GetValue("PresentationList", typeof(IList));
            }

            if (SerializationUtilities.IsValueExists("PresentationListTyped", info))
            {
                m_presentationListForDeserialization2 =
                    (IList<Presentation>)info.GetValue("PresentationListTyped", typeof(IList<Presentation>));
            }

            if (SerializationUtilities.IsValueExists("PresentationAdditionalData", info))
            {
                m_presetationAdditionalDataDeserialization =
                    (Dictionary<String, Dictionary<Guid, Object>>)info.GetValue(
                        "PresentationAdditionalData", typeof(Dictionary<String, Dictionary<Guid, Object>>));
            }
        }

        public PresentationManager(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The version, the list and the extra data are read in the same order that Serialize
            // writes them.
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            this.m_presentationListForDeserialization2 = new List<Presentation>();
            CustomSerializerHelper.ReadCollection(deserializer, this.m_presentationListForDeserialization2);
            this.m_presetationAdditionalDataDeserialization = (Dictionary<String, Dictionary<Guid, Object>>)
                CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new PresentationManager(deserializer);
        }
        #endregion
        #endregion

        #region Public properties
        /// <summary>
        /// This is null until Initialize or CloneWithContext creates the collection.
        /// </summary>
        [Browsable(false)]
        public PresentationCollection Presentations
        {
            get
            {
                return m_presentations;
            }
        }

        /// <summary>
        /// Every read goes through EnsureListIsFilled, so code that uses this property sees the
        /// loaded presentations.
        /// </summary>
        protected IList<IPresentation> PresentationList
        {
            get
            {
                EnsureListIsFilled();
                return m_presentationList;
            }
        }
        #endregion

        #region Public methods (Inheritable)

        /// <summary>
        /// The extra data is applied only once, because later calls find the pending dictionary set
        /// to null.
        /// </summary>
        public virtual void OnProjectAssigned()
        {
            this.UpdateFromPresetationAdditionalData();
        }

        /// <summary>
        /// Each presentation is cloned with the same context, and a new collection wraps the
        /// clone's list. The handler storage is cleared so the clone never raises events to the
        /// original's subscribers. Every entry must be a Presentation because of the cast.
        /// </summary>
        protected internal virtual PresentationManager CloneWithContext(CloneContext context)
        {
            PresentationManager result = (PresentationManager)base.Clone();
            result.m_presentationList = new List<IPresentation>(this.PresentationList.Count);
            for (int i = 0; i < this.PresentationList.Count; i++)
            {
                result.PresentationList.Add(
                    (IPresentation)((Presentation)this.PresentationList[i]).CloneWithContext(context));
            }
            result.m_presentations = new PresentationCollection(result, result.PresentationList);
            result.m_presentationsChangedEventHandlerStorage = null;

            return result;
        }

        /// <summary>
        /// Presentations are paired by position, so the prototype must hold at least as many
        /// presentations, in the same order.
        /// </summary>
        internal void ConvertToLibraryObject(PresentationManager prototype, IProjectItem targetProjectItem)
        {
            for (int i = 0; i < this.PresentationList.Count; i++)
            {
                ((Presentation)this.PresentationList[i]).ConvertToLibraryObject(
                    (Presentation)prototype.PresentationList[i], targetProjectItem);
            }
        }

        internal void ChangeIsLibrary(bool isLibrary)
        {
            foreach (Presentation item in this.PresentationList)
            {
                item.ChangeIsLibrary(isLibrary);
            }
        }

        /// <summary>
        /// Example: a local list [A, L(library)] with a library part [A, B] becomes [A, B]. L is
        /// unregistered and removed, the local A is kept because its name already exists, and B is
        /// cloned and registered. The list is changed directly, so the collection's checks, undo
        /// transactions and PresentationsChanged are not involved.
        /// </summary>
        internal void AssignLibraryPart(PresentationManager libraryPart)
        {
            bool dirty;
            // Each pass removes at most one library presentation and then rescans from the start,
            // because RemoveAt shifts the later indexes. The loop ends on the first pass that
            // finds none.
            do
            {
                dirty = false;
                for (int i = 0; i < this.PresentationList.Count; i++)
                {
                    if (this.PresentationList[i] is Presentation &&
                        ((Presentation)this.PresentationList[i]).IsLibrary)
                    {
                        this.Owner.UnregisterChild((ProjectItemBoundObject)this.PresentationList[i], false, true);
                        this.PresentationList.RemoveAt(i);
                        dirty = true;
                        break;
                    }
                }
            }
            while (dirty);

            if (libraryPart != null)
            {
                foreach (Presentation item in libraryPart.PresentationList)
                {
                    bool needToAssign = true;
                    foreach (IPresentation myItem in this.PresentationList)
                    {
                        if (myItem.Name.Equals(item.Name))
                        {
                            needToAssign = false;
                            break;
                        }
                    }

                    if (needToAssign)
                    {
                        Presentation newMenu = item.CloneWithContext(CloneContext.AssignLibraryPart);
                        this.PresentationList.Add((IPresentation)newMenu);
                        this.Owner.RegisterChild(newMenu);
                    }
                }
            }
        }
        #endregion

        #region Serialization stuff

        [System.Security.Permissions.SecurityPermission(
           System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Only the typed list key is written. The untyped key is only ever read.
            info.AddValue("PresentationListTyped", this.CreatePresentationListForSerialization());
            info.AddValue("PresentationAdditionalData", this.CreatePresetationAdditionalDataForSerialization());
        }

        public override object Clone()
        {
            return CloneWithContext(CloneContext.Empty);
        }

        public virtual void Serialize(ICustomSerializer serializer)
        {
            serializer.Write((int)Version);
            CustomSerializerHelper.WriteCollection(serializer, this.CreatePresentationListForSerialization());
            CustomSerializerHelper.WriteWithBinaryFormatter(
                serializer, this.CreatePresetationAdditionalDataForSerialization());
        }

        /// <summary>
        /// Always throws. Loading goes through the ICustomDeserializer constructor or through Load.
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The collection calls this before each add, remove or move and before it opens a
        /// transaction, so throwing here leaves the list unchanged. The item must be a
        /// Presentation.
        /// </summary>
        protected internal virtual void OnPresentationsChanging(IPresentation item, CollectionChangeAction action)
        {
            if (((Presentation)item).IsLibrary)
            {
                throw new InvalidOperationException(Strings.Library_read_only);
            }
        }

        /// <summary>
        /// Add registers the item with the owner and Remove unregisters it. Refresh, which moves
        /// use, only marks the manager dirty and raises the event. The handler is copied to a local
        /// first, so an unsubscribe between the null check and the call cannot leave it null.
        /// </summary>
        protected internal virtual void OnPresentationsChanged(IPresentation item, CollectionChangeAction action)
        {
            ProjectItemBoundObject obj = (ProjectItemBoundObject)item;
            if (action == CollectionChangeAction.Add)
            {
                Owner.RegisterChild(obj);
            }
            else if (action == CollectionChangeAction.Remove)
            {
                Owner.UnregisterChild(obj, true);
            }

            IsDirty = true;

            CollectionChangeEventHandler handler = m_presentationsChangedEventHandlerStorage;
            if (handler != null)
            {
                handler(this, new CollectionChangeEventArgs(action, item));
            }
        }
        #endregion

        #region Initialization support
        /// <summary>
        /// Initalizes after load from store.
        /// </summary>
        internal void Initialize()
        {
            // This must run after loading and before Presentations is used. It also registers each
            // loaded presentation with the owner.
            this.m_presentations = new PresentationCollection(this, PresentationList);

            foreach (Presentation item in PresentationList)
            {
                Owner.RegisterChild(item);
            }
        }

        private IList<Presentation> CreatePresentationListForSerialization()
        {
            List<Presentation> result = new List<Presentation>(this.PresentationList.Count);
            foreach (Presentation item in this.PresentationList)
            {
                if (!item.IsLibrary) result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Every presentation, library ones included, is asked for its extra data. Only non-empty
        /// sets are stored, keyed by name, so two presentations with the same name would overwrite
        /// each other.
        /// </summary>
        private Dictionary<String, Dictionary<Guid, Object>> CreatePresetationAdditionalDataForSerialization()
        {
            Dictionary<String, Dictionary<Guid, Object>> result =
                new Dictionary<String, Dictionary<Guid, Object>>(this.PresentationList.Count);

            foreach (Presentation item in this.PresentationList)
            {
                Dictionary <Guid, Object>currentItemAdditionalData = new Dictionary<Guid, Object>();
                item.SaveAdditionalData(currentItemAdditionalData);

                if (currentItemAdditionalData.Count != 0)
                {
                    result[item.Name] = currentItemAdditionalData;
                }
            }

            return result;
        }

        /// <summary>
        /// Entries are matched by name. Presentations without an entry stay unchanged, and entries
        /// that match no presentation are dropped when the field is cleared.
        /// </summary>
        private void UpdateFromPresetationAdditionalData()
        {
            if (m_presetationAdditionalDataDeserialization != null)
            {
                foreach (Presentation item in m_presentationList)
                {
                    Dictionary<Guid, Object> presentationAdditionalData;
                    if (m_presetationAdditionalDataDeserialization.TryGetValue(
                        item.Name, out presentationAdditionalData))
                    {
                        item.UpdateFromAdditionalData(presentationAdditionalData);
                    }
                }

                m_presetationAdditionalDataDeserialization = null;
            }
        }

        /// <summary>
        /// Running this again does nothing, because each pending list is set to null once it has
        /// been copied.
        /// </summary>
        private void EnsureListIsFilled()
        {
            if (m_presentationListForDeserialization != null)
            {
                for (int i = 0; i < m_presentationListForDeserialization.Count; ++i)
                {
                    m_presentationList.Add((IPresentation)m_presentationListForDeserialization[i]);
                }
                m_presentationListForDeserialization = null;
            }

            if (m_presentationListForDeserialization2 != null)
            {
                for (int i = 0; i < m_presentationListForDeserialization2.Count; ++i)
                {
                    m_presentationList.Add((IPresentation)m_presentationListForDeserialization2[i]);
                }
                m_presentationListForDeserialization2 = null;
            }
        }
        #endregion
    }
}
