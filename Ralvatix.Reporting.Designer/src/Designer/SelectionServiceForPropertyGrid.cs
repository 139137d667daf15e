/*
 * Wraps a designer selection service so that a property grid sees model items instead of the
 * selected views. Queries, updates and events pass straight through to the wrapped service; its
 * events are re-raised to this wrapper's subscribers. Only GetSelectedComponents translates: it
 * maps each selected view to its presenter's model item through the view-presenter map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Designer
{
    /// <summary>
    /// service is used for send model items of selected views to PropertyGrid instead of Views ReportItemView
    /// </summary>
    internal class SelectionServiceForPropertyGrid : ISelectionService
    {
        readonly ISelectionService m_service;
        readonly IViewPresenterMapService m_map;

        public SelectionServiceForPropertyGrid(ISelectionService service, IViewPresenterMapService map)
        {
            Constraints.CheckNotNull(service, "service");
            Constraints.CheckNotNull(map, "map");

            m_service = service;
            m_map = map;
            // Both events are re-raised with the wrapped service's original sender.
            m_service.SelectionChanged += OnSelectionChanged;
            m_service.SelectionChanging += OnSelectionChanging;
        }

        void OnSelectionChanging(object sender, EventArgs e)
        {
            EventHandler handler = SelectionChanging;
            if (handler != null)
                handler(sender, e);
        }

        void OnSelectionChanged(object sender, EventArgs e)
        {
            EventHandler handler = SelectionChanged;
            if (handler != null)
                handler.Invoke(sender, e);
        }

        #region ISelectionService

        public event EventHandler SelectionChanged;

        public event EventHandler SelectionChanging;

        public bool GetComponentSelected(object component)
        {
            return m_service.GetComponentSelected(component);
        }

        /// <summary>
        /// Objects that are not IModelItemView, and views missing from the map, are dropped, so the
        /// result can be shorter than SelectionCount; e.g. two selected views with only one in the
        /// map yield one model item.
        /// </summary>
        public ICollection GetSelectedComponents()
        {
            List<ModelItem> newSelections = new List<ModelItem>();
            ArrayList selections = new ArrayList(m_service.GetSelectedComponents());
            if (selections.Count > 0)
            {
                foreach (object obj in selections)
                {
                    IModelItemView view = obj as IModelItemView;
                    if (view != null && m_map.ViewPresenterMap.ContainsKey(view))
                        newSelections.Add(m_map.ViewPresenterMap[view].Item);
                }
            }
            return newSelections.ToArray();
        }

        public void SetSelectedComponents(ICollection components)
        {
            m_service.SetSelectedComponents(components);
        }

        public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            m_service.SetSelectedComponents(components, selectionType);
        }

        /// <summary>
        /// Like GetComponentSelected, this still reports the view, not its model item, so it can
        /// differ from what GetSelectedComponents returns.
        /// </summary>
        public object PrimarySelection
        {
            get { return m_service.PrimarySelection; }
        }

        public int SelectionCount
        {
            get { return m_service.SelectionCount; }
        }

        #endregion
    }
}
