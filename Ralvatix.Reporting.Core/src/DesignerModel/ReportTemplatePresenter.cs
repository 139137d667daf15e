/*
 * Presents a report template in the designer, keeping the template model and its view in step for
 * header presence, footer presence and width. It also manages report items as the view creates and
 * deletes them. Advise pushes the model's values into the view, builds presenters for the header,
 * footer and body sections, then subscribes to change events on both sides; UnAdvise removes the
 * same handlers. Each sync handler turns off the notification flag for the opposite direction
 * while it writes, so a change does not bounce back. The presenter also serves as the service
 * provider passed to the model, the section presenters and new report items.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.Services;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class ReportTemplatePresenter : ModelItemPresenter
	{
		#region Public properties
		public bool LockRemoveNestedItems { get; set; }

		#endregion

		#region Advise/Unadvise support methods
		protected override void Advise()
		{
			base.Advise();

			ReportTemplate repTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;

			// The template, and every presenter built here, receive this presenter as their
			// service provider.
			repTemplate.SetExternalServices(this);

			// Initial values are copied into the view before any handler is attached, so these
			// assignments are not sent back to the model.
			view.FooterIsPresent = repTemplate.FooterIsPresent;
			view.HeaderIsPresent = repTemplate.HeaderIsPresent;
			view.Width = repTemplate.Width;

			// Each section gets its own presenter from the registry, registered against its view
			// so it can be found from that view later.
			MapServiceUtils.RegisterPresenterViewPair(this, view.Header,  MVPRegistrator.CreatePresenter(repTemplate.Header, view.Header, this));
			MapServiceUtils.RegisterPresenterViewPair(this, view.Footer,  MVPRegistrator.CreatePresenter(repTemplate.Footer, view.Footer, this));
            MapServiceUtils.RegisterPresenterViewPair(this, view.Body, MVPRegistrator.CreatePresenter(repTemplate.Body, view.Body, this));

		    view.FooterIsPresentChanged += OnFooterIsPresentInViewChanged;
			repTemplate.FooterIsPresentChanged += OnFooterIsPresentInModelChanged;

			view.WidthChanged += OnWidthInViewChanged;
			repTemplate.WidthChanged += OnWidthInModelChanged;

			view.HeaderIsPresentChanged += OnHeaderIsPresentInViewChanged;
			repTemplate.HeaderIsPresentChanged += OnHeaderIsPresentInModelChanged;

			view.ReportItemCreated += OnReportItemInViewCreated;
			view.ReportItemDeleted += OnReportItemInViewDeleted;
		}

		protected override void UnAdvise()
		{
			base.UnAdvise();

			ReportTemplate repTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;

			view.FooterIsPresentChanged -= OnFooterIsPresentInViewChanged;
			repTemplate.FooterIsPresentChanged -= OnFooterIsPresentInModelChanged;
			view.WidthChanged -= OnWidthInViewChanged;
			repTemplate.WidthChanged -= OnWidthInModelChanged;
			view.HeaderIsPresentChanged -= OnHeaderIsPresentInViewChanged;
			repTemplate.HeaderIsPresentChanged -= OnHeaderIsPresentInModelChanged;
			view.ReportItemCreated -= OnReportItemInViewCreated;
			view.ReportItemDeleted -= OnReportItemInViewDeleted;
		}
		#endregion

		#region Event handlers
		private void OnWidthInModelChanged(object sender, PropertyChangedEventArgs e)
		{
			// Returns early while a view-to-model width change is in progress. The view's
			// ModelNotificationNeeded is cleared for the write and restored in finally, even if
			// the assignment throws.
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("Width"))
				return;

			ReportTemplate reportTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;
			view.ModelNotificationNeeded = false;
			try
			{
				view.Width = reportTemplate.Width;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		private void OnWidthInViewChanged(object sender, PropertyChangedEventArgs e)
		{
			ReportTemplate reportTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;

			// Example: the user resizes the view and WidthChanged arrives here. The "Width" flag
			// is cleared and the model's Width is set. The model's WidthChanged then reaches
			// OnWidthInModelChanged, which returns early. The finally block restores the flag even
			// if the setter throws.
			SetSpecificViewNotificationNeeded("Width", false);
			try
			{
				reportTemplate.Width = view.Width;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("Width", true);
			}
		}

		private void OnReportItemInViewDeleted(object sender, ReportItemViewEventArgs e)
		{
			IReportItemView toBeRemoved = e.ReportItem;

			IViewPresenterMapService viewPresenterMapService =
				(IViewPresenterMapService)GetService(typeof (IViewPresenterMapService));

			ModelItemPresenter presenter;
			// A view with no registered presenter is treated as an error.
			if (!viewPresenterMapService.ViewPresenterMap.TryGetValue(toBeRemoved, out presenter))
			{
				throw new ReportingException(Resources.Strings.ViewInstanceNotRegistered);
			}

			// The presenter is disposed after its model has been handled and its map entry
			// removed.
			using (presenter)
			{
				var reportItem = (ReportItem)presenter.Model;

				IReportItemsContainer parent = reportItem.Owner;
				// The model is removed from its parent only when the parent belongs to a template
				// and nested removal is not locked; otherwise only the presenter mapping is
				// dropped.
				if (parent != null && parent.ReportTemplate != null && !LockRemoveNestedItems)
				{
					ModelItemPresenter parentPresenter = MapServiceUtils.GetPresenterForModelItem(this, (ModelItem)parent);
					if (parentPresenter != null)
					{
						// The parent presenter's "ItemsChanged" notification is suspended during
						// the removal and restored in finally.
						parentPresenter.SetSpecificViewNotificationNeeded("ItemsChanged", false);
					}

					try
					{
						// A read-only child collection is left untouched.
						if (!parent.ReportItems.IsReadOnly)
							parent.ReportItems.Remove(reportItem);
					}
					finally
					{
						if (parentPresenter != null)
						{
							parentPresenter.SetSpecificViewNotificationNeeded("ItemsChanged", true);
						}
					}
				}

				// The map entry is removed whether or not the model was removed from its parent.
				viewPresenterMapService.ViewPresenterMap.Remove(toBeRemoved);
			}
		}

		private void OnReportItemInViewCreated(object sender, ReportItemViewEventArgs e)
		{
			// Ignored while view notifications are off, either in general or for item creation
			// specifically.
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("ReportItemInViewCreated"))
				return;
			IReportItemView reportItemView = e.ReportItem;

			Type presenterType, modelType;
			if (!MVPRegistrator.GetPresenterAndModelForView(reportItemView, out presenterType, out modelType))
			{
				throw new ReportingException(Resources.Strings.ViewIsNotRegistered);
			}

			// Both the presenter and the model are created from the types registered for the
			// view's type.
			var presenter = (ReportItemPresenter)Activator.CreateInstance(presenterType);
			var reportItem = (ReportItem)Activator.CreateInstance(modelType);
			// Unlike MVPRegistrator.InitializeReportItemMvp, a new name is always acquired here.
			reportItem.AcquireNewName(this);
			var canBeInitializedItem = reportItem as IInitializableReportItem;
			if (canBeInitializedItem != null)
			{
				// Items that support it start with the width and height the view was created with.
				canBeInitializedItem.Initialize(reportItemView.Width, reportItemView.Height, this);
			}

			presenter.Initialize(reportItem, reportItemView, this);
			MapServiceUtils.RegisterPresenterViewPair(this, reportItemView, presenter);
		}

		private void OnFooterIsPresentInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			ReportTemplate repTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;

			// Same pattern as width: the "FooterIsPresent" flag stops
			// OnFooterIsPresentInModelChanged from echoing the change back into the view.
			SetSpecificViewNotificationNeeded("FooterIsPresent", false);
			try
			{
				repTemplate.FooterIsPresent = view.FooterIsPresent;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("FooterIsPresent", true);
			}
		}

		private void OnFooterIsPresentInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("FooterIsPresent"))
				return;
			ReportTemplate repTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;
			// The view's model notification is cleared during the write and restored afterwards,
			// mirroring the view-to-model direction.
			view.ModelNotificationNeeded = false;
			try
			{
				view.FooterIsPresent = repTemplate.FooterIsPresent;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}

		private void OnHeaderIsPresentInViewChanged(object sender, PropertyChangedEventArgs args)
		{
			ReportTemplate repTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;

			// The "HeaderIsPresent" flag suppresses the model-to-view handler while the model is
			// updated from the view.
			SetSpecificViewNotificationNeeded("HeaderIsPresent", false);
			try
			{
				repTemplate.HeaderIsPresent = view.HeaderIsPresent;
			}
			finally
			{
				SetSpecificViewNotificationNeeded("HeaderIsPresent", true);
			}
		}

		private void OnHeaderIsPresentInModelChanged(object sender, PropertyChangedEventArgs args)
		{
			if (!ViewNotificationNeeded || !GetSpecificViewNotificationNeeded("HeaderIsPresent"))
				return;

			ReportTemplate repTemplate = (ReportTemplate)Model;
			IReportTemplateView view = (IReportTemplateView)View;
			view.ModelNotificationNeeded = false;
			try
			{
				view.HeaderIsPresent = repTemplate.HeaderIsPresent;
			}
			finally
			{
				view.ModelNotificationNeeded = true;
			}
		}
		#endregion
	}
}
