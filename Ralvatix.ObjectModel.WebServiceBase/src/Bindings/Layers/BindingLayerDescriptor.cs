/*
 * Describes one binding layer, named by a WebBindingLayer value, and holds the element descriptors
 * that may be created in it. Code in the same assembly creates the layer through the internal
 * constructor and fills it through Add, while outside callers can only read it. Name and
 * Description are looked up again from the enum value on every read, and Elements hands out a
 * fresh copy of the list.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Bindings.Elements;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings.Layers
{
    #region BindingLayerDescriptor
    /// <summary>
    /// Описатель слоя привязки.
    /// </summary>
    public sealed class BindingLayerDescriptor
    {
        #region Конструктор
        internal BindingLayerDescriptor(Ralvatix.Clients.WebServiceClient.WebBindingLayer idType)
        {
            TypeId = idType;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Тип слоя
        /// </summary>
        public Ralvatix.Clients.WebServiceClient.WebBindingLayer TypeId { get; private set; }

        /// <summary>
        /// Представление типа в строковом формате
        /// </summary>
        public string Name
        {
            get
            {
                return TypeUtilities.GetEnumValueDisplayName(TypeId, typeof(Ralvatix.Clients.WebServiceClient.WebBindingLayer));
            }
        }             

        /// <summary>
        /// Описание типа в строковом формате
        /// </summary>
        public string Description 
        { 
            get
            {
                return TypeUtilities.GetEnumValueDescription(TypeId, typeof(Ralvatix.Clients.WebServiceClient.WebBindingLayer)); 
            }
        }

        /// <summary>
        /// Коллекция типов элементов, для создания которых можно использовать данный слой
        /// </summary>
        public IList<BindingElementDescriptor> Elements
        {
            get
            {
                // ToList builds a new list on each read, so a caller that adds to or removes from
                // the result never changes the layer; the order of the Add calls is kept.
                return m_InnerBindingElementsList.ToList();
            }
        }
        #endregion

        #region Внутренние члены
        internal void Add(BindingElementDescriptor elem)
        {
            // elem is passed to Constraints.ParameterNotNull before it is stored; there is no
            // duplicate check, so adding the same descriptor twice lists it twice.
            Constraints.ParameterNotNull(elem, "elem");
            m_InnerBindingElementsList.Add(elem);
        }
        #endregion

        #region Приватные данные
        /// <summary>
        /// Starts empty and grows only through Add, so Elements returns an empty list until
        /// something is added.
        /// </summary>
        private IList<BindingElementDescriptor> m_InnerBindingElementsList =
            new List<BindingElementDescriptor>();
        #endregion
    }            
    #endregion
}
