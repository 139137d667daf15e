using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Defines the behavior of aPresenter - an object, that acts as the controller interface layer between the Model Object
	/// (<see cref="ModelItem"/>) and the Visual User Interface object (View object, that implements <see cref="IModelItemView"/>.
	/// </summary>
	public class ModelItemPresenter : IDisposable, IServiceProvider
	{
		private ModelItem _item;
		private IModelItemView _view;
		private IServiceProvider _services;

		protected virtual void Advise()
		{
			GetModel<ModelItem>();
			GetView<IModelItemView>();
		}

		protected virtual void UnAdvise()
		{
			GetModel<ModelItem>();
			GetView<IModelItemView>();
		}

		#region View Notification Related

		private bool _viewNotificationNeeded = true;
		private readonly Dictionary<string, bool> _viewNotificationMap = new Dictionary<string, bool>();

		protected internal bool ViewNotificationNeeded
		{
			get { return _viewNotificationNeeded; }
			set { _viewNotificationNeeded = value; }
		}
		#endregion

		protected internal bool GetSpecificViewNotificationNeeded(string eventName)
		{
			Constraints.CheckNotNullOrEmpty(eventName, "eventName");

			bool result;
			// An event name with no entry counts as enabled.
			if (_viewNotificationMap.TryGetValue(eventName, out result))
			{
				return result;
			}
			//! Default
			return true;
		}

		protected internal void SetSpecificViewNotificationNeeded(string eventName, bool value)
		{
			Constraints.CheckNotNullOrEmpty(eventName, "eventName");
			// Only disabling creates an entry; enabling just updates an existing one. Example: on
			// a fresh map, Set("Sizing", true) adds nothing, and Get("Sizing") still returns true.
			if (!value || _viewNotificationMap.ContainsKey(eventName))
			{
				_viewNotificationMap[eventName] = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ModelItemPresenter"/> class.
		/// </summary>
		protected ModelItemPresenter()
		{
		}

		/// <summary>
		/// Gets the model object instance.
		/// </summary>
		public ModelItem Item
		{
			get
			{
				return _item;
			}
		}

		/// <summary>
		/// The model item of this presenter (same as Item).
		/// </summary>
		public ModelItem Model
		{
			get { return _item; }
		}

		/// <summary>
		/// Gets the Presenter UI instance.
		/// </summary>
		public IModelItemView View
		{
			get
			{
				return _view;
			}
		}

		/// <summary>
		/// Creates and initializes a new <see cref="ModelItemPresenter"/>.
		/// </summary>
		/// <typeparam name="T">Type of the object to return.</typeparam>
		/// <param name="item">The underlying model object.</param>
		/// <param name="view">The GUI Item, showing the underluing model object.</param>
		/// <param name="services">the External services.</param>
		/// <returns></returns>
		public static T Create<T>(ModelItem item, IModelItemView view, IServiceProvider services) where T : ModelItemPresenter, new()
		{
			// Initialize runs Advise, so the returned presenter is already wired to the model and
			// the view.
			T result = new T();

			result.Initialize(item, view, services);

			return result;
		}

		/// <summary>
		/// Returns the underluing model objec transformed to <typeparam name="T"></typeparam>.
		/// </summary>
		/// <typeparam name="T">Type of the object to return.</typeparam>
		/// <returns>The underluing model objec transformed to <typeparam name="T"></typeparam>.</returns>
		public T GetModel<T>()
		{
			// The cast through object lets any T be requested. A type the model does not implement
			// throws InvalidCastException.
			return (T)(object)_item;
		}

		/// <summary>
		/// Returns the view object of the Presenter transformed to <typeparam name="T"></typeparam>.
		/// </summary>
		/// <typeparam name="T">Type of the object to return.</typeparam>
		/// <returns>The the view object of the Presenter transformed to <typeparam name="T"></typeparam>.</returns>
		public T GetView<T>()
		{
			return (T)(object)_view;
		}

		/// <summary>
		/// Gets external service registered with this ModelItem.
		/// </summary>
		/// <typeparam name="T">Type of the object to return.</typeparam>
		/// <returns>External service registered with this ModelItem.</returns>
		public T GetService<T>()
		{
			return (T)GetService(typeof(T));
		}

		/// <summary>
		/// Performs custom diposal of the Presenter instance.
		/// </summary>
		public virtual void Dispose()
		{
			// Dispose only unsubscribes; the model, view and services stay referenced.
			UnAdvise();
		}

		/// <summary>
		/// Initializes this ViewPresenter object
		/// </summary>
		/// <param name="item">The underlying model object</param>
		/// <param name="view">UI-eleemnt</param>
		/// <param name="services">Sevices, provided for the ViewPresenter</param>
		public virtual void Initialize(ModelItem item, IModelItemView view, IServiceProvider services)
		{
			// Services may be null, and GetService then returns null.
			Constraints.CheckNotNull(item, "item");
			Constraints.CheckNotNull(view, "view");

			_item = item;
			_view = view;
			_services = services;

			// Advise runs with the view's ModelNotificationNeeded off. It is set back on only
			// after Advise returns.
			_view.ModelNotificationNeeded = false;
			Advise();
			_view.ModelNotificationNeeded = true;
		}

		#region IServiceProvider Members

		/// <summary>
		/// Gets service with the specified type.
		/// </summary>
		/// <param name="serviceType">The type of the servie requested.</param>
		/// <returns>The instance of the service, implementing a given interface.</returns>
		public object GetService(Type serviceType)
		{
			if (_services != null)
			{
				return _services.GetService(serviceType);
			}
			else
			{
				return null;
			}
		}

		#endregion
	}
}
