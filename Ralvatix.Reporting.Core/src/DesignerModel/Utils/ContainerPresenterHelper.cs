/*
 * Keeps a container report item and its designer view in step in both directions through the
 * owning presenter. Advise builds a child view and presenter for each existing child item, then
 * subscribes to collection and z-order events on both the view and the model; Unadvise removes
 * those same subscriptions. Model events update the view, and view events update the model. To
 * stop an edit from echoing back, each side turns the other side's notifications off while it
 * works: model handlers clear the view's ModelNotificationNeeded, and view handlers clear the
 * owner's "ItemsChanged" or "ZOrder" flag. Each flag is restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
    /// <summary>
    /// The owner's Item is cast to IReportItemsContainer, and to IInternalReportItemsContainer for
    /// z-order moves. Its view is fetched as IReportItemsContainerView, so the owner must supply
    /// these types.
    /// </summary>
    internal class ContainerPresenterHelper
    {
        /// <summary>
        /// The presenter whose item, view, notification flags and service lookups every handler
        /// goes through.
        /// </summary>
        private readonly ModelItemPresenter _owner;

        public ContainerPresenterHelper(ModelItemPresenter owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            _owner = owner;
        }

        /// <summary>
        /// Creates views in the order given by GetSortedReportItemsCollection and registers each
        /// new presenter with _owner as its parent. This happens before any handler is attached, so
        /// building the initial views does not reach this helper's handlers.
        /// </summary>
        public void Advise()
        {
            IReportItemsContainerView containerView = _owner.GetView<IReportItemsContainerView>();

            ICollection<ReportItem> reportItems = GetSortedReportItemsCollection(((IReportItemsContainer)_owner.Item).ReportItems);

            foreach (ReportItem reportItem in reportItems)
            {
                IReportItemView reportItemView = containerView.AddReportItemView(MVPRegistrator.GetView(reportItem));
                ModelItemPresenter presenter = MVPRegistrator.CreatePresenter(reportItem, reportItemView, _owner);
                this._owner.RegisterPresenterViewPair(reportItemView, presenter);
            }

            containerView.ReportItemsViewsChanged += OnReportItemsViewsChanged;
            containerView.ReportItemBroughtToFront += OnReportItemViewBroughtToFront;
            containerView.ReportItemSentToBack += OnReportItemViewSentToBack;

            IReportItemsContainer containerItem = _owner.GetModel<IReportItemsContainer>();
            containerItem.ReportItemZindexChanged += OnReportItemsZorderChanged;
            containerItem.ReportItemsChanged += OnReportItemsChanged;
        }

        /// <summary>
        /// Detaches only the handlers; the child views and presenters created by Advise stay
        /// registered.
        /// </summary>
        public void Unadvise()
        {
            IReportItemsContainerView containerView = _owner.GetView<IReportItemsContainerView>();

            containerView.ReportItemsViewsChanged -= OnReportItemsViewsChanged;
            containerView.ReportItemBroughtToFront -= OnReportItemViewBroughtToFront;
            containerView.ReportItemSentToBack -= OnReportItemViewSentToBack;

            IReportItemsContainer containerItem = _owner.GetModel<IReportItemsContainer>();
            containerItem.ReportItemZindexChanged -= OnReportItemsZorderChanged;
            containerItem.ReportItemsChanged -= OnReportItemsChanged;
        }

        /// <summary>
        /// Rebuilds one child item's view by removing it and adding a fresh one, keeping its
        /// selection. It throws ReportingException if the item currently has no view. The container
        /// view's ModelNotificationNeeded stays off for the whole operation, as in the model-side
        /// handlers, and is restored even on failure.
        /// </summary>
        public static void ReloadReportItemView(IServiceProvider serviceProvider, IReportItemsContainerView containerView, ReportItem reportItem)
        {
            containerView.ModelNotificationNeeded = false;
            try
            {
                ReportTemplatePresenter reportTemplatePresenter = serviceProvider.GetReportTemplatePresenter();
                if (reportTemplatePresenter != null)
                {
                    // LockRemoveNestedItems is set only around the removal and is cleared in its
                    // own finally, before the new view is added.
                    reportTemplatePresenter.LockRemoveNestedItems = true;
                }
                bool viewWasSelected;
                try
                {
                    RemoveReportItemView(serviceProvider, containerView, reportItem, out viewWasSelected);
                }
                finally
                {
                    if (reportTemplatePresenter != null)
                    {
                        reportTemplatePresenter.LockRemoveNestedItems = false;
                    }
                }
                IReportItemView reportItemView = AddReportItemView(serviceProvider, containerView, reportItem);
                // Selection is restored only if the old view was selected and the add returned a
                // view.
                if (viewWasSelected && reportItemView != null)
                {
                    containerView.SelectReportItemView(reportItemView);
                }
            }
            finally
            {
                containerView.ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Model-to-view handler. It does nothing when the owner has view notifications off in
        /// general or has "ItemsChanged" off, which OnReportItemsViewsChanged does while pushing a
        /// view change into the model. Refresh is ignored, and any other action throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void OnReportItemsChanged(object sender, CollectionChangeEventArgs e)
        {
            if (!_owner.ViewNotificationNeeded)
                return;

            if (!_owner.GetSpecificViewNotificationNeeded("ItemsChanged"))
                return;

            _owner.GetView<IModelItemView>().ModelNotificationNeeded = false;
            try
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        OnReportItemAdded((ReportItem)e.Element);
                        break;

                    case CollectionChangeAction.Remove:
                        OnReportItemRemoved((ReportItem)e.Element);
                        break;

                    case CollectionChangeAction.Refresh:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            finally
            {
                _owner.GetView<IModelItemView>().ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// Turns off the template presenter's "ReportItemInViewCreated" notification while the view
        /// is created; with no template presenter the view is still added. It sets the new view's
        /// z-index from the item's ZIndex. It then creates the presenter with serviceProvider as
        /// its parent and registers the pair, so later lookups by view or by item find it.
        /// </summary>
        private static IReportItemView AddReportItemView(IServiceProvider serviceProvider, IReportItemsContainerView containerView, ReportItem reportItem)
        {
            ReportTemplatePresenter reportTemplatePresenter = serviceProvider.GetReportTemplatePresenter();
            if (reportTemplatePresenter != null)
            {
                reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", false);
            }
            try
            {

                IReportItemView reportItemView = containerView.AddReportItemView(MVPRegistrator.GetView(reportItem));
                containerView.SetReportItemViewZindex(reportItemView, reportItem.ZIndex);

                ModelItemPresenter presenter = MVPRegistrator.CreatePresenter(reportItem, reportItemView, serviceProvider);
                serviceProvider.RegisterPresenterViewPair(reportItemView, presenter);

                return reportItemView;
            }
            finally
            {
                if (reportTemplatePresenter != null)
                {
                    reportTemplatePresenter.SetSpecificViewNotificationNeeded("ReportItemInViewCreated", true);
                }
            }

        }

        /// <summary>
        /// Used for model-side removals: looks up the item's view and removes it without reading
        /// its selection state.
        /// </summary>
        private static void RemoveReportItemView(IServiceProvider serviceProvider, IReportItemsContainerView containerView, ModelItem reportItem)
        {
            IReportItemView reportItemView = serviceProvider.GetViewForModelItem<IReportItemView>(reportItem);
            containerView.RemoveReportItemView(reportItemView);
        }

        /// <summary>
        /// Reads whether the view was selected before removing it, because that state is gone
        /// afterwards. Throws ReportingException if the item has no view.
        /// </summary>
        private static void RemoveReportItemView(IServiceProvider serviceProvider, IReportItemsContainerView containerView, ModelItem reportItem, out bool viewWasSelected)
        {
            IReportItemView reportItemView = serviceProvider.GetViewForModelItem<IReportItemView>(reportItem);
            if (reportItemView == null)
            {
                throw new ReportingException(Strings.FailedToGetViewForReportItem);
            }
            viewWasSelected = containerView.GetViewIsSelected(reportItemView);
            containerView.RemoveReportItemView(reportItemView);
        }

        /// <summary>
        /// Passes the owner itself as the service provider, so the new presenter's parent is the
        /// owner.
        /// </summary>
        private void OnReportItemAdded(ReportItem reportItem)
        {
            AddReportItemView(_owner, _owner.GetView<IReportItemsContainerView>(), reportItem);
        }

        private void OnReportItemRemoved(ModelItem reportItem)
        {
            RemoveReportItemView(_owner, _owner.GetView<IReportItemsContainerView>(), reportItem);
        }

        /// <summary>
        /// Copies a model z-index change onto the item's view. It is skipped while "ZOrder" is off,
        /// which OnReportItemViewBroughtToFront and OnReportItemViewSentToBack do while updating
        /// the model. If no view is found it throws before any flag is changed.
        /// </summary>
        private void OnReportItemsZorderChanged(object sender, ReportItemEventArgs e)
        {
            if (!_owner.ViewNotificationNeeded)
                return;

            if (!_owner.GetSpecificViewNotificationNeeded("ZOrder"))
                return;

            IReportItemView reportItemView = _owner.GetViewForModelItem<IReportItemView>(e.ReportItem);
            if (reportItemView == null)
            {
                throw new ReportingException(Strings.ViewNotFoundForReportItem);
            }

            _owner.GetView<IModelItemView>().ModelNotificationNeeded = false;
            try
            {
                _owner.GetView<IReportItemsContainerView>().SetReportItemViewZindex(reportItemView, e.ReportItem.ZIndex);
            }
            finally
            {
                _owner.GetView<IModelItemView>().ModelNotificationNeeded = true;
            }
        }

        /// <summary>
        /// View-to-model handler. It maps the view back to its item and asks the container to move
        /// that item to the front. "ZOrder" is off meanwhile, so the model's resulting z-index
        /// event is not applied back to the view. Throws ReportingException if no item maps to the
        /// view.
        /// </summary>
        private void OnReportItemViewBroughtToFront(object sender, ReportItemViewEventArgs e)
        {
            _owner.SetSpecificViewNotificationNeeded("ZOrder", false);
            try
            {
                ReportItem reportItem = _owner.GetReportItemForView(e.ReportItem);
                if (reportItem == null)
                {
                    throw new ReportingException(Strings.ReportItemNotFoundForView);
                }
                ((IInternalReportItemsContainer)_owner.Item).OnReportItemBroughtToFront(reportItem);
            }
            finally
            {
                _owner.SetSpecificViewNotificationNeeded("ZOrder", true);
            }
        }

        /// <summary>
        /// Same as OnReportItemViewBroughtToFront, but asks the container to move the item to the
        /// back.
        /// </summary>
        private void OnReportItemViewSentToBack(object sender, ReportItemViewEventArgs e)
        {
            _owner.SetSpecificViewNotificationNeeded("ZOrder", false);
            try
            {
                ReportItem reportItem = _owner.GetReportItemForView(e.ReportItem);
                if (reportItem == null)
                {
                    throw new ReportingException(Strings.ReportItemNotFoundForView);
                }
                ((IInternalReportItemsContainer)_owner.Item).OnReportItemSentToBack(reportItem);
            }
            finally
            {
                _owner.SetSpecificViewNotificationNeeded("ZOrder", true);
            }
        }

        /// <summary>
        /// Adds or removes the matching model item for a view change while "ItemsChanged" is off,
        /// so OnReportItemsChanged does not create or remove a second view. Refresh is ignored, and
        /// other actions throw ArgumentOutOfRangeException.
        /// </summary>
        private void OnReportItemsViewsChanged(object sender, CollectionChangeEventArgs e)
        {
            _owner.SetSpecificViewNotificationNeeded("ItemsChanged", false);
            try
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        OnReportItemViewAdded((IReportItemView)e.Element);
                        break;

                    case CollectionChangeAction.Remove:
                        OnReportItemViewRemoved((IReportItemView)e.Element);
                        break;

                    case CollectionChangeAction.Refresh:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            finally
            {
                _owner.SetSpecificViewNotificationNeeded("ItemsChanged", true);
            }
        }

        /// <summary>
        /// Sorts a copied array, leaving the model's collection in its own order; an empty
        /// collection yields an empty array.
        /// </summary>
        private static ICollection<ReportItem> GetSortedReportItemsCollection(ICollection<ReportItem> reportItems)
        {
            ReportItem[] sortedReportItems = new ReportItem[reportItems.Count];
            reportItems.CopyTo(sortedReportItems, 0);
            Array.Sort(sortedReportItems, ReportItemsComparer.CompareByZindexDesc);
            return sortedReportItems;
        }

        /// <summary>
        /// Finds the item through the owner's view-to-item lookup and adds it to the container's
        /// model collection.
        /// </summary>
        private void OnReportItemViewAdded(IModelItemView view)
        {
            _owner.GetModel<IReportItemsContainer>().ReportItems.Add(_owner.GetReportItemForView(view));
        }

        /// <summary>
        /// Views without a registered presenter are ignored. Otherwise the presenter's model item
        /// is removed from the container's collection.
        /// </summary>
        private void OnReportItemViewRemoved(IModelItemView view)
        {
            ModelItemPresenter presenter;
            IViewPresenterMapService mapService = (IViewPresenterMapService)_owner.GetService(typeof(IViewPresenterMapService));
            if (!mapService.ViewPresenterMap.TryGetValue(view, out presenter))
            {
                return;
            }
            IReportItemsContainer model = _owner.GetModel<IReportItemsContainer>();
            ReportItem reportItem = presenter.GetModel<ReportItem>();
            model.ReportItems.Remove(reportItem);
        }
    }
}
