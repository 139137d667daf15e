/*
 * Defines an abstract report section: a band that belongs to a ReportTemplate and holds its own
 * collection of report items. Width, services and external services come from the owning template,
 * while dirty state, design mode and dirty reset are passed on to the item collection. The
 * collection reports z-order moves and item changes back through the IInternalReportItemsContainer
 * members, and the section re-raises them as events. XML serialization descriptors for ReportItems
 * and Height are registered in the constructor. Clone registers them again so the copy's delegates
 * read the copy's own collection.
 */
using Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    [TypeDescriptionProvider(typeof(ReportSectionTypeDescriptionProvider))]
    public abstract class ReportSection : ReportWidget, IInternalReportItemsContainer, IReportItemsContainer, IUndoPolicyProvider, IDesignMode
    {
        /// <summary>
        /// Null when the parameterless constructor is used or a clone is made; the Owner setter
        /// attaches it later.
        /// </summary>
        private ReportTemplate _owner;
        private ReportItemsCollection _reportItems;
        [Browsable(false)]
        public abstract ICollection<string> ToggleItems { get; }

        protected ReportSection()
            : this((ReportTemplate)null)
        {
            
        }

        protected ReportSection(ReportTemplate owner)
        {
            _owner = owner;
            // The collection gets this section as its container so it can call the interface
            // callbacks below.
            _reportItems = new ReportItemsCollection(this, new List<ReportItem>());

            RegisterXmlSerializableMembers();
        }

        public event EventHandler<ReportItemEventArgs> ReportItemZindexChanged;
        [Browsable(false)]
        public ReportTemplate Owner
        {
            get { return _owner; }
            internal set { _owner = value; }
        }

        public override ReportTemplate ReportTemplate
        {
            get { return Owner; }
        }

        [Browsable(false)]
        public Dimension Width
        {
            get 
            {
                // Without an owner a section has no width of its own, so reading it throws instead
                // of returning a default.
                if (_owner != null)
                {
                    return _owner.Width;
                }
                else
                {
                    throw new ReportingException(Strings.NoOwnerForSection);
                }
            }
        }

        [Browsable(false)]
        public ICollection<ReportItem> ReportItems
        {
            get { return _reportItems; }
        }
        [Browsable(false)]
        public ICollection DataRegionNames
        {
            get { return Utils.ContainerModelHelper.GetDataRegionNames(ReportItems); }
        }

        #region IInternalReportItemsContainer Members

        void IInternalReportItemsContainer.OnReportItemBroughtToFront(ReportItem reportItem)
        {
            // Called back by the item collection, which does the actual reordering of its list.
            _reportItems.BringReportItemToFront(reportItem);
        }

        void IInternalReportItemsContainer.OnReportItemSentToBack(ReportItem reportItem)
        {
            _reportItems.SendReportItemToBack(reportItem);
        }

        /// <summary>
        /// Raises ReportItemZindexChanged with the moved item; nothing is raised when there are no
        /// subscribers.
        /// </summary>
        public void OnReportItemZindexChanged(ReportItem itemInAction)
        {
            if (ReportItemZindexChanged != null)
            {
                this.ReportItemZindexChanged(this, new ReportItemEventArgs(itemInAction));
            }
        }

        #endregion

        /// <summary>
        /// The section counts as dirty if its own state or its item collection is dirty.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty)
                {
                    return true;
                }

                if (_reportItems.IsDirty)
                {
                    return true;
                }

                return false;
            }

            // Only the section's own flag is set, so assigning false leaves dirty items dirty;
            // ResetDirty clears both.
            set
            {
                base.IsDirty = value;
            }
        }


        public override IServiceProvider ExternalServices
        {
            get 
            {
                if (_owner != null)
                {
                    return _owner.ExternalServices;
                }
                else
                    return null;
            }
        }

       

        public override Dimension Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // The new height is checked against the section minimum and maximum before it is
                // stored; deserialization uses SetHeightInternal instead of this setter.
                ReportConstraints.CheckSizeWithinBounds("value", value, ReportLayoutConstants.SectionHeightMin, ReportLayoutConstants.SectionHeightMax);

                base.Height = value;
            }
        }

        public override bool IsDesignMode
        {
            set
            {
                base.IsDesignMode = value;

                // Keeps every contained item in the same design mode as the section.
                _reportItems.SetDesignMode(value);
            }
        }
        [Browsable(false)]
        public IList<string> BookmarkNames
        {
            // Only items with a non-empty bookmark contribute; for example, items with bookmarks
            // "A", "" and null yield just "A".
            get { return Utils.ContainerModelHelper.BrowseReportItems<string>(ReportItems, delegate(ReportItem item, out string bookmark)
            {
                bookmark = item.BookMark;
                return !string.IsNullOrEmpty(bookmark);
            }); }
        }

        
       

        [Browsable(false)]
        public IList<string> ReportItemNames
        {
            // Returning true includes every item's name, whether or not it is empty.
            get { return Utils.ContainerModelHelper.BrowseReportItems<string>(ReportItems, delegate(ReportItem item, out string name)
            {
                name = item.Name;
                return true;
            }); }
        }


        #region IReportItemsContainer Members

        public override T GetService<T>()
        {
            // An attached section resolves services through its template and uses its own lookup
            // only when detached.
            if (_owner != null)
            { return _owner.GetService<T>(); }

            return base.GetService<T>();
        }

        #endregion

        public override void ResetDirty()
        {
            base.ResetDirty();

            _reportItems.ResetDirty();
        }

        #region ICloneable Members

        public override object Clone()
        {
            ReportSection clone = (ReportSection) base.Clone();
            // The copy starts detached; whoever adds it to a template sets Owner again.
            clone._owner = null;

            // Items are cloned with the copy as their container, so callbacks reach the copy and
            // not the original.
            clone._reportItems = _reportItems.Clone(clone);
            // Clearing the events keeps subscribers of the original from being notified by the
            // copy.
            clone.ReportItemZindexChanged = null;
            clone.ReportItemsChanged = null;
            
            clone.RegisterXmlSerializableMembers();
            
            return clone;
        }

        #endregion

        #region IInternalReportItemsContainer Members

        public event CollectionChangeEventHandler ReportItemsChanged;

        /// <summary>
        /// Nothing is done before a change; only the completed change raises ReportItemsChanged.
        /// </summary>
        void IInternalReportItemsContainer.OnReportItemChanging(ReportItem item, CollectionChangeAction action)
        {
        }

        void IInternalReportItemsContainer.OnReportItemChanged(ReportItem item, CollectionChangeAction action)
        {
            if (ReportItemsChanged != null)
            {
                ReportItemsChanged(this, new CollectionChangeEventArgs(action, item));
            }
        }

        #endregion

        private void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor("ReportItems",
                                                                                        delegate { return _reportItems; },
                                                                                        delegate(System.Xml.XmlReader reader)
                                                                                            {
                                                                                                // Reading fills the existing collection instead of
                                                                                                // replacing it, so the collection's link to this
                                                                                                // section is kept.
                                                                                                XmlDeserializationUtils.ReadXmlSerializableMember(reader, _reportItems);
                                                                                            }));

            RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<Dimension>("Height",
                                                             () => Height,
                                                             (reader) => SetHeightInternal(XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader))));
        }
    }
}
