using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Represents the view of IReportItemsContainer model
	/// </summary>
	public interface IReportItemsContainerView : IReportWidgetView, IModelItemView
	{
		/// <summary>
		/// Views of the contained items, kept in step with the model's item list.
		/// </summary>
		ICollection<IReportItemView> ReportItemsViews { get; }

		/// <summary>
		/// Raised when a view is added to or removed from ReportItemsViews.
		/// </summary>
		event CollectionChangeEventHandler ReportItemsViewsChanged;
		/// <summary>
		/// Creates and adds a view of the given type and returns it, so the caller can bind it to a
		/// model item.
		/// </summary>
		IReportItemView AddReportItemView(Type viewType);


        /// <summary>
        /// Occurs when a report item is brought to front
        /// </summary>
        event EventHandler<ReportItemViewEventArgs> ReportItemBroughtToFront;

        /// <summary>
        /// Occurs when a report item is sent to back
        /// </summary>
        event EventHandler<ReportItemViewEventArgs> ReportItemSentToBack;
        /// <summary>
        /// Sets report item view's new Z-index value;
        /// </summary>
        /// <param name="view"></param>
        /// <param name="zIndex"></param>
        void SetReportItemViewZindex(IReportItemView view, int zIndex);

		/// <summary>
		/// Removes the view; ReportItemsViewsChanged reports the removal.
		/// </summary>
		void RemoveReportItemView(IReportItemView view);
        
        /// <summary>
        /// Makes the given view the selected one in this container.
        /// </summary>
        void SelectReportItemView(IReportItemView view);
        
        /// <summary>
        /// Tells whether the given view is currently selected.
        /// </summary>
        bool GetViewIsSelected(IReportItemView view);
	}
}
