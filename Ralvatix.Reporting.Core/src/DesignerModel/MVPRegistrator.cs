/*
 * Keeps a static registry from model item types to the presenter and view types that display them,
 * and creates those objects by reflection. Register fills the map. The factory methods look types
 * up by the model's exact runtime type, while the view-based lookups scan the map for the first
 * registered view type the given view derives from. InitializeReportItemMvp joins an existing
 * model to an existing view: it finds the presenter type, names the model if needed, initializes
 * the presenter and records the pair in the services' view-presenter map. The map must be filled
 * before any lookup.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public static class MVPRegistrator
	{
		#region Public methods
		public static ReportItemPresenter CreatePresenter(ReportItem reportItem, IServiceProvider services)
		{
			// The indexer throws if the model's exact runtime type was never registered; a
			// subclass of a registered type does not match. The view comes from CreateView, so
			// each call gets a fresh view.
			var presenter = (ReportItemPresenter)Activator.CreateInstance(m_MVPMap[reportItem.GetType()].Presenter);
			presenter.Initialize(reportItem, CreateView(reportItem), services);
			return presenter;
		}

		public static ModelItemPresenter CreatePresenter(ModelItem reportItem, IModelItemView view, IServiceProvider services)
		{
			var presenter = (ModelItemPresenter)Activator.CreateInstance(m_MVPMap[reportItem.GetType()].Presenter);
			presenter.Initialize(reportItem, view, services);
			return presenter;
		}

		public static IReportItemView CreateView(ReportItem reportItem)
		{
			return (IReportItemView)Activator.CreateInstance(m_MVPMap[reportItem.GetType()].View);
		}


		/// <summary>
		/// The services argument is not used; the model type is resolved from the view type alone
		/// through GetModel, which returns null when no registered view type matches.
		/// </summary>
		public static ModelItem CreateReportItem(IReportItemView view, IServiceProvider services)
		{
			return (ModelItem)Activator.CreateInstance(GetModel(view.GetType()));
		}

		public static Type GetModel(Type view)
		{
			// The first entry whose view type is assignable wins, so if one registered view type
			// derives from another, the model returned depends on the map's enumeration order.
			foreach (Type model in m_MVPMap.Keys)
			{
				if (m_MVPMap[model].View.IsAssignableFrom(view))
					return model;
			}
			return null;
		}

		public static Type GetView(ModelItem reportItem)
		{
			return GetView(reportItem.GetType());
		}

		public static Type GetView(Type modelItemType)
		{
			// Rejects types not derived from ModelItem before the lookup; unlike CreatePresenter,
			// an unregistered type raises a ReportingException rather than the dictionary's own
			// exception.
			Constraints.CheckInheritance(modelItemType, "modelItemType", new[] { typeof(ModelItem) });

			MVPMapElement pair;
			if (!m_MVPMap.TryGetValue(modelItemType, out pair))
			{
				throw new ReportingException(Resources.Strings.ReportItemTypeNotRegisteredInMap);
			}

			return pair.View;
		}

		public static bool GetPresenterAndModelForView(IModelItemView view, out Type presenterType, out Type modelType)
		{
			Type viewType = view.GetType();
			foreach (var modelItemType in m_MVPMap.Keys)
			{
				if (m_MVPMap[modelItemType].View.IsAssignableFrom(viewType))
				{
					presenterType = m_MVPMap[modelItemType].Presenter;
					modelType = modelItemType;
					return true;
				}
			}

			presenterType = null;
			modelType = null;
			return false;
		}

		public static void Register(Type modelItemType, Type presenterType, Type viewType)
		{
			Constraints.CheckNotNull(modelItemType, "modelItemType");
			Constraints.CheckNotNull(presenterType, "presenterType");
			Constraints.CheckNotNull(viewType, "viewType");

			// Dictionary.Add throws on a duplicate key, so each model type can be registered only
			// once.
			m_MVPMap.Add(modelItemType, new MVPMapElement(presenterType, viewType));
		}

		public static void InitializeReportItemMvp(ReportItem reportItem, IReportItemView reportItemView, IServiceProvider services)
		{
			Type reportItemPresenter;
			Type reportItemModelItem;
			if (!GetPresenterAndModelForView(reportItemView, out reportItemPresenter, out reportItemModelItem))
			{
				throw new ReportingException(Resources.Strings.ViewIsNotRegistered);
			}
			var presenter = (ReportItemPresenter)Activator.CreateInstance(reportItemPresenter);
			// A name is acquired only when the model has none and the view has one; a model that
			// already has a name keeps it.
			if(string.IsNullOrEmpty(reportItem.Name) && !string.IsNullOrEmpty(reportItemView.Name))
			{
				reportItem.AcquireNewName(services);
			}

			presenter.Initialize(reportItem, reportItemView, services);
			// Recording the pair lets later handlers, such as item deletion, find this presenter
			// from its view.
			MapServiceUtils.RegisterPresenterViewPair(services, reportItemView, presenter);
		}
		#endregion

		#region Private fields
		/// <summary>
		/// Pairs the presenter type and the view type registered for one model type.
		/// </summary>
		private class MVPMapElement
		{
			public readonly Type Presenter;
			public readonly Type View;

			public MVPMapElement(Type presenterType, Type viewType)
			{
				Presenter = presenterType;
				View = viewType;
			}
		}

		private static readonly Dictionary<Type, MVPMapElement> m_MVPMap = new Dictionary<Type, MVPMapElement>();
		#endregion
	}
}
