using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.WebServiceBase.Endpoints
{
    /// <summary>
    /// Представляет коллекцию точек подключения.
    /// </summary>
    [TypeConverter(typeof(GenericListConverter))]
    public class EndpointDescriptorCollection : ModelItemCollection<IWebSvcEndpointDescriptor, IWebSvcEndpoint, SingleThreadSynchronizer, IModelItemOwner>,
                                                IWebSvcEndpointCollection
    {
        /// <summary>
        /// Создает экземпляр класса, содержащегося в данной коллекции и задает значения необязательных свойств нового элемента.
        /// </summary>
        /// <param name="owner">Владелец, которому принадлежит создаваемая коллекция.</param>
        /// <param name="items">Коллекция содержимого.</param>
        public EndpointDescriptorCollection(IModelItemOwner owner, IList<IWebSvcEndpoint> items)
            : base(owner, items)
        {
            // Items passed in are placed under the new owner; each must derive from WebItemBase,
            // or the cast throws.
            this.ForEach(
                item => ((WebItemBase) item).Owner = owner);
        }

        /// <summary>
        /// Обратиться к элементу с заданным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор искомого элемента.</param>
        public IWebSvcEndpoint this[Guid id]
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    // Searches a copy of the inner list taken under the lock; returns null when no
                    // point has this id.
                    return new List<IWebSvcEndpoint>(InnerList).Find(item => item.Id == id);
                }
            }
        }

        #region Overrides of ModelItemCollection<IWebSvcEndpointDescriptor,IWebSvcEndpoint,SingleThreadSynchronizer,IModelItemOwner>

        /// <summary>
        /// Выполнить подготовку данного экземпляра класса к уничтожению.
        /// </summary>
        public override void Dispose()
        {
            // Owners are cleared before the base dispose so the items hold no link to the
            // collection's owner afterward.
            this.ForEach(
                item => ((WebItemBase) item).Owner = null);

            base.Dispose();
        }

        #endregion
    }
}
