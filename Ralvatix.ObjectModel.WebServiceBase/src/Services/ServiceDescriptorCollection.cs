using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.WebServiceBase.Services
{
	/// <summary>
	/// Реализация интерфейса IWebSvcServiceCollection.
	/// </summary>
	public class ServiceDescriptorCollection : Ralvatix.Tools.Base.ModelItemCollection<IWebSvcServiceDescriptor, IWebSvcService, SingleThreadSynchronizer, Ralvatix.Tools.Base.IModelItemOwner>, IWebSvcServiceCollection
	{
		/// <summary>
		/// Инициализация коллекции.
		/// </summary>
		/// <param name="owner">владелец коллекции</param>
		/// <param name="items">список элементов</param>
		public ServiceDescriptorCollection(Ralvatix.Tools.Base.IModelItemOwner owner, IList<IWebSvcService> items)
			: base(owner, items)
		{
			// Every item is attached to this collection's owner on construction, so each item in
			// the list must be a WebItemBase or the cast throws.
			ForEach(delegate(IWebSvcService item)
			{
				((WebItemBase)item).Owner = owner;
			});
		}

		#region IWebSvcServiceCollection Members

		/// <summary>
		/// Индексатор по ключу.
		/// </summary>
		/// <param name="id">ключ</param>
		/// <returns>объект или null</returns>
		public IWebSvcService this[Guid id]
		{
			get
			{
				Lock guard = new Lock(base.Synchronizer);
				try
				{
					// Searches a copy of the inner list while holding the lock; returns null when
					// no item has the given id.
					return new List<IWebSvcService>(base.InnerList).Find(item => item.Id == id);
				}
				finally
				{
					((IDisposable)guard).Dispose();
				}
			}
			protected internal set
			{
				Lock guard = new Lock(base.Synchronizer);
				try
				{
					// A missing id gives -1 and the assignment is silently ignored, so this setter
					// can replace but never add.
					var index = new List<IWebSvcService>(base.InnerList).FindIndex(item => item.Id == id);
					if (index > -1)
						SetItem(index, value);
				}
				finally
				{
					((IDisposable)guard).Dispose();
				}
			}
		}

		/// <summary>
		/// Освобождение ресурсов, занятых коллекцией.
		/// </summary>
		public override void Dispose()
		{
			// Items are detached from the owner before the base releases the list, so none keeps
			// pointing at a disposed owner.
			ForEach(delegate(IWebSvcService item)
			{
				((WebItemBase)item).Owner = null;
			});
			base.Dispose();
		}

		/// <summary>
		/// Замена элемента с указанным ключом на другой элемент.
		/// </summary>
		/// <param name="id">ключ</param>
		/// <param name="svc">элемент для замены</param>
		protected internal void Replace(Guid id, IWebSvcService svc)
		{
			// A null replacement is ignored, leaving the existing item in place.
			if (svc == null)
				return;

			this[id] = svc;
		}
		#endregion
	}
}
