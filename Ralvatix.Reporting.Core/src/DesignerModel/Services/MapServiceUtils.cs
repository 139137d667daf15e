/*
 * Extension methods on IServiceProvider that look up the registered IViewPresenterMapService and
 * then read from or add to its view-to-presenter map. All five methods throw ReportingException
 * when that service is missing. The lookups by model item or by template presenter scan the map
 * entry by entry and return null when nothing matches, while GetReportItemForView throws for a
 * view that was never registered through RegisterPresenterViewPair.
 */
using System;

namespace Ralvatix.Reporting.Core.DesignerModel.Services
{
    internal static class MapServiceUtils
    {
        public static ReportItem GetReportItemForView(this IServiceProvider services, IModelItemView view)
        {
            var mapService = (IViewPresenterMapService)services.GetService(typeof(IViewPresenterMapService));

            if (mapService == null)
            {
                throw new ReportingException(Resources.Strings.ViewPresenterMapServiceNotAvailable);
            }

            ModelItemPresenter presenter;

            // The view is the map key, so this is a direct lookup; an unknown view is treated as
            // an error instead of returning null.
            if (!mapService.ViewPresenterMap.TryGetValue(view, out presenter))
            {
                throw new ReportingException(Resources.Strings.ViewInstanceNotRegistered);
            }

            return presenter.GetModel<ReportItem>();
        }

        /// <summary>
        /// The generic parameter named Type hides System.Type inside this method.
        /// </summary>
        public static Type GetViewForModelItem<Type>(this IServiceProvider services, ModelItem modelItem) where Type : class, IModelItemView
        {
            var mapService = (IViewPresenterMapService)services.GetService(typeof(IViewPresenterMapService));

            if (mapService == null)
            {
                throw new ReportingException(Resources.Strings.ViewPresenterMapServiceNotAvailable);
            }

            foreach (var entry in mapService.ViewPresenterMap)
            {
                // Matches on reference identity with the presenter's Item, and the first match in
                // enumeration order wins.
                if (ReferenceEquals(entry.Value.Item, modelItem))
                {
                    // The as cast returns null if the matched view is not of the requested type,
                    // the same result as no match at all.
                    return entry.Key as Type;
                }
            }

            return null;
        }

        public static void RegisterPresenterViewPair(this IServiceProvider services, IModelItemView reportItemView, ModelItemPresenter presenter)
        {
            var mapService = (IViewPresenterMapService)services.GetService(typeof(IViewPresenterMapService));

            if (mapService == null)
            {
                throw new ReportingException(Resources.Strings.ViewPresenterMapServiceNotAvailable);
            }

            // The pair is added without first checking whether the view already has an entry.
            mapService.ViewPresenterMap.Add(reportItemView, presenter);
        }

        public static ReportTemplatePresenter GetReportTemplatePresenter(this IServiceProvider services)
        {
            var mapService = (IViewPresenterMapService)services.GetService(typeof(IViewPresenterMapService));

            if (mapService == null)
            {
                throw new ReportingException(Resources.Strings.ViewPresenterMapServiceNotAvailable);
            }

            foreach (var entry in mapService.ViewPresenterMap)
            {
                // Exact type comparison, so a presenter of a type derived from
                // ReportTemplatePresenter is skipped.
                if (entry.Value.GetType() == typeof(ReportTemplatePresenter))
                {
                    return (ReportTemplatePresenter)entry.Value;
                }
            }

            return null;
        }

        public static ModelItemPresenter GetPresenterForModelItem(this IServiceProvider services, ModelItem modelItem)
        {
            var mapService = (IViewPresenterMapService)services.GetService(typeof(IViewPresenterMapService));

            if (mapService == null)
            {
                throw new ReportingException(Resources.Strings.ViewPresenterMapServiceNotAvailable);
            }

            foreach (var entry in mapService.ViewPresenterMap)
            {
                // Unlike GetViewForModelItem, this compares the presenter's GetModel result
                // instead of its Item.
                if (ReferenceEquals(entry.Value.GetModel<ModelItem>(), modelItem))
                {
                    return entry.Value;
                }
            }

            return null;
        }
    }
}
