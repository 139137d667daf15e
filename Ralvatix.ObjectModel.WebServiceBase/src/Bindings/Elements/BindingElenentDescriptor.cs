using System;
using System.ServiceModel.Channels;
using System.Runtime.InteropServices;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Bindings.Elements
{
    #region AsymmetricSecurityBindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки AsymmetricSecurityBindingElement.
    /// </summary>
    [Guid("746DA6EC-90F8-49a8-85B8-9D30E90E6008")]
    [Serializable]
    public class AsymmetricSecurityBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричный метод
        /// <summary>
        /// Конструктор
        /// </summary>
        public AsymmetricSecurityBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.AsymmetricSecurity)
        {
        }

        /// <summary>
        /// Фабричный метод
        /// </summary>
        /// <returns>
        /// Объект <see cref="AsymmetricSecurityBindingElementDescriptor"/>
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            // Each call returns a new descriptor; instances are never shared.
            return new AsymmetricSecurityBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки
        /// </summary>
        public override BindingElement ModelObject
        {
            // Builds a new default element on every read, so changes to one returned object never
            // reach the next.
            get { return new AsymmetricSecurityBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе
        /// </summary>
        public override string SystemName
        {
            // The short type name of the element, without namespace, as used in ToString.
            get { return typeof(AsymmetricSecurityBindingElement).Name; }
        }
        #endregion
    }  
	#endregion

    #region BinaryMessageEncodingBindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки BinaryMessageEncodingBindingElement.
    /// </summary>
    [Guid("37357EC1-1D60-4f0e-882A-12331411F49B")]
    [Serializable]
    public class BinaryMessageEncodingBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричный метод
        /// <summary>
        /// Конструктор
        /// </summary>
        public BinaryMessageEncodingBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.BinaryMessageEncoding)
        {
        }

        /// <summary>
        /// Фабричный метод
        /// </summary>
        /// <returns>
        /// Объект <see cref="BinaryMessageEncodingBindingElementDescriptor"/>
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            return new BinaryMessageEncodingBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default encoding element is built on every read.
            get { return new BinaryMessageEncodingBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе
        /// </summary>
        public override string SystemName
        {
            get { return typeof(BinaryMessageEncodingBindingElement).Name; }
        }
        #endregion
    }  
	#endregion

    #region HttpsTransportBindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки HttpsTransportBindingElement.
    /// </summary>
    [Guid("5ADF1C0F-6298-45d7-B507-8C9D19605000")]
    [Serializable]
    public class HttpsTransportBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричный метод
        /// <summary>
        /// Конструктор
        /// </summary>
        public HttpsTransportBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.HttpsTransport)
        {
        }

        /// <summary>
        /// Фабричный метод
        /// </summary>
        /// <returns>
        /// Объект <see cref="BindingElementDescriptor"/>
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            // Each call returns a new descriptor; instances are never shared.
            return new HttpsTransportBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default HTTPS transport element is built on every read.
            get { return new HttpsTransportBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе
        /// </summary>
        public override string SystemName
        {
            get { return typeof(HttpsTransportBindingElement).Name; }
        }
        #endregion
    }  
    #endregion

    #region HttpTransportBindingElementDescriptor
    /// <summary>
    /// Описатель элемента HttpTransportBindingElement
    /// </summary>
    [Guid("9839C194-165F-4c02-9CEE-815E56C8E5AD")]
    [Serializable]
    public class HttpTransportBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричные методы
        /// <summary>
        /// Конструктор
        /// </summary>
        public HttpTransportBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.HttpTransport)
        {
        }

        /// <summary>
        /// Фабричный метод
        /// </summary>
        /// <returns>
        /// Объект <see cref="BindingElementDescriptor"/>
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            return new HttpTransportBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default HTTP transport element is built on every read.
            get { return new HttpTransportBindingElement (); }
        }

        /// <summary>
        /// Имя объекта в системе
        /// </summary>
        public override string SystemName
        {
            get { return typeof(HttpTransportBindingElement ).Name; }
        }
        #endregion
    }  
	#endregion

    #region MtomMessageEncodingBindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки MtomMessageEncodingBindingElement.
    /// </summary>
    [Guid("6F33DE2E-6D2F-4cc7-B60D-C66689E79322")]
    [Serializable]
    public class MtomMessageEncodingBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричный метод
        /// <summary>
        /// Конструктор.
        /// </summary>
        public MtomMessageEncodingBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.MtomMessageEncoding)
        {
        }

        /// <summary>
        /// Фабричный метод.
        /// </summary>
        /// <returns>
        /// Объект <see cref="BindingElementDescriptor"/>.
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            return new MtomMessageEncodingBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки.
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default MTOM encoding element is built on every read.
            get { return new MtomMessageEncodingBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе.
        /// </summary>
        public override string SystemName
        {
            get { return typeof(MtomMessageEncodingBindingElement).Name; }
        }
        #endregion
    }  
	#endregion
 
    #region SymmetricSecurityBindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки SymmetricSecurityBindingElement.
    /// </summary>
    [Guid("EB8BCE28-4827-4bfa-977B-88F3CF4E25BB")]
    [Serializable]
    public class SymmetricSecurityBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричный метод
        /// <summary>
        /// Конструктор.
        /// </summary>
        public SymmetricSecurityBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.SymmetricSecurity)
        {
        }

        /// <summary>
        /// Фабричный метод.
        /// </summary>
        /// <returns>
        /// Объект <see cref="SymmetricSecurityBindingElementDescriptor"/>.
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            return new SymmetricSecurityBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки.
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default symmetric security element is built on every read.
            get { return new SymmetricSecurityBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе.
        /// </summary>
        public override string SystemName
        {
            get { return typeof(SymmetricSecurityBindingElement).Name; }
        }
        #endregion
    }   
	#endregion

    #region TcpTransportBindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки TcpTransportBindingElement
    /// </summary>
    [Guid("DBBBE963-CD47-4d80-A865-2336A3CAED0E")]
    [Serializable]
    public class TcpTransportBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричные методы
        /// <summary>
        /// Конструктор
        /// </summary>
        public TcpTransportBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.TcpTransport)
        {
        }

        /// <summary>
        /// Фабричный метод
        /// </summary>
        /// <returns>
        /// Объект <see cref="BindingElementDescriptor"/>
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            return new TcpTransportBindingElementDescriptor();
        }
        #endregion
 
        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default TCP transport element is built on every read.
            get { return new TcpTransportBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе
        /// </summary>
        public override string SystemName
        {
            get { return typeof(TcpTransportBindingElement).Name; }
        }
        #endregion
    }  
	#endregion

    #region TextMessageEncodingBindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки TextMessageEncodingBindingElement.
    /// </summary>
    [Guid("D2744D5F-3727-4775-BE20-3FE965E7B8E4")]
    [Serializable]
    public class TextMessageEncodingBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричный метод
        /// <summary>
        /// Конструктор
        /// </summary>
        public TextMessageEncodingBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.TextMessageEncoding)
        {
        }

        /// <summary>
        /// Фабричный метод
        /// </summary>
        /// <returns>
        /// Объект <see cref="BindingElementDescriptor"/>
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            return new TextMessageEncodingBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default text encoding element is built on every read.
            get { return new TextMessageEncodingBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе
        /// </summary>
        public override string SystemName
        {
            get { return typeof(TextMessageEncodingBindingElement).Name; }
        }
        #endregion
    }   
	#endregion

    #region TransportSecurityBindingElementDescriptor
    /// <summary>
    /// Описатель элемента TransportSecurityBindingElement.
    /// </summary>
    [Guid("C24382A1-FCA0-4f46-BA24-B1F7E6EE09A3")]
    [Serializable]
    public class TransportSecurityBindingElementDescriptor : BindingElementDescriptor
    {
        #region Конструктор и фабричный метод
        /// <summary>
        /// Конструктор.
        /// </summary>
        public TransportSecurityBindingElementDescriptor()
            : base(Ralvatix.Clients.WebServiceClient.WebBindingElement.TransportSecurity)
        {
        }

        /// <summary>
        /// Фабричный метод.
        /// </summary>
        /// <returns>
        /// Объект <see cref="TransportSecurityBindingElementDescriptor"/>
        /// </returns>
        public static BindingElementDescriptor Create()
        {
            return new TransportSecurityBindingElementDescriptor();
        }
        #endregion

        #region BindingElementDescriptor properties overrides
        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки.
        /// </summary>
        public override BindingElement ModelObject
        {
            // A new default transport security element is built on every read.
            get { return new TransportSecurityBindingElement(); }
        }

        /// <summary>
        /// Имя объекта в системе.
        /// </summary>
        public override string SystemName
        {
            get { return typeof(TransportSecurityBindingElement).Name; }
        }
        #endregion
    }  
	#endregion

    #region BindingElementDescriptor
    /// <summary>
    /// Описатель элемента привязки.
    /// </summary>
    [Serializable]
    public abstract class BindingElementDescriptor
    {
        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="idType">Тип элемента</param>
        protected BindingElementDescriptor(Ralvatix.Clients.WebServiceClient.WebBindingElement idType)
        {
            // Fixed at construction; the type id decides the display name and description below.
            TypeId = idType;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Тип элемента.
        /// </summary>
        public Ralvatix.Clients.WebServiceClient.WebBindingElement TypeId { get; private set; }

        /// <summary>
        /// Представление типа в строковом формате
        /// </summary>
        public string Name
        {
            get
            {
                // Read from the enum value's display attributes on each call, so no text is
                // cached.
                return TypeUtilities.GetEnumValueDisplayName(TypeId, typeof(Ralvatix.Clients.WebServiceClient.WebBindingElement));
            }
        }        

        /// <summary>
        /// Описание типа в строковом формате
        /// </summary>
        public string Description 
        { 
            get 
            {
                return TypeUtilities.GetEnumValueDescription(TypeId, typeof(Ralvatix.Clients.WebServiceClient.WebBindingElement)); 
            }
        }

        /// <summary>
        /// Объект, описывающий клиентский или серверный элемент привязки.
        /// </summary>
        public abstract BindingElement ModelObject { get; }

        /// <summary>
        /// Имя объекта в системе.
        /// </summary>
        public abstract string SystemName { get; }
        #endregion

        #region Перегрузки
        /// <summary>
        /// to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Shows the display name with the system type name, for example "Name
            // (TextMessageEncodingBindingElement)".
            return string.Format("{0} ({1})", Name, SystemName);
        }
        #endregion
    }
    #endregion
}
