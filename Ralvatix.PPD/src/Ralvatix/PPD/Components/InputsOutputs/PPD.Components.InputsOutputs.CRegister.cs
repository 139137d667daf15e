using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD.Components.InputsOutputs
{
    /// <summary>
    /// A register is both an input and an output, but the connection and data methods shown here
    /// all throw.
    /// </summary>
    public class CRegister : CInOutElement, IRegister, IInput, IOutput
    {
        /// <summary>
        /// Ссылка на объект выхода, с которым связан данный регистр
        /// </summary>
        protected IOutput m_pOutput = null;
        /// <summary>
        /// Список объектов входов, связанных с данным регистром
        /// </summary>
        protected List<IInput> m_pInputs = new List<IInput>();

        /// <summary>
        /// Конструктор класса регистра
        /// </summary>
        /// <param name="pComponent">Компонент, в котором
        /// расположен объект регистра</param>
        /// <param name="vID">Идентификатор объекта регистра</param>
        /// <param name="sName">Имя объекта регистра</param>
        /// <param name="oType">Тип данных регистра</param>
        /// <param name="vType">Идентификатор типа объекта регистра (для сложного типа)</param>
        public CRegister(CComponent pComponent, Guid vID,
            String sName, ETypeCode oType, Guid vType)
            : base(pComponent, vID, sName, oType, vType)
        {
        }


        /// <summary>
        /// Метод выполнения подключения выход-вход в случае, если в качестве
        /// выхода выступил объект класса CRegister. Обратная связь от этого
        /// объекта может быть только через Обратную Связь.
        /// </summary>
        /// <param name="iOutput">Интерфейс на отправителе запроса 
        /// (в данном случае - объект класса выхода)</param>
        public void ConnectOutput(IOutput iOutput)
        {
            // Any call throws, so callers must not connect outputs to a register through this
            // method.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Метод получения данных компонентом, связанным с регистром
        /// по механизму обратной связи
        /// </summary>
        /// <param name="sData">Принимаемая единица данных</param>
        public void PokeData(SDataPoint sData)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool ConnectInput(IInput pInput)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void GetDataType(out ETypeCode nType, out Guid vTypeID)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Explicit implementation that returns the same ID as the base element.
        /// </summary>
        Guid IRegister.ID
        {
            get { return ID; }
        }

        public String GetName()
        {
            return Name;
        }

        public Guid GetComponentID()
        {
            // Throws NullReferenceException if the register was built with a null component.
            return m_pComponent.ID;
        }
        public String GetComponentUserName()
        {
            return m_pComponent.UserName;
        }

        /// <summary>
        /// Метод, выполняющий коллективный перенос данных всем подключившимся
        /// к объекту объектам-обработчикам
        /// </summary>
        internal void TransferData()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void DisconnectOutput(Boolean bSayAboutDeletingToOutput)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void DisconnectInput(IInput iInput, Boolean bSayAboutDeletingToInput)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Метод, выполняющий записи представленного значения в регистр
        /// </summary>
        /// <param name="sData">Данные</param>
        public void SetValue(SDataPoint sData)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Метод, выполняющий разрыв связи со всеми входами, имеющими связь
        /// с текущим регистром
        /// </summary>
        internal void RemoveAllInputs()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
