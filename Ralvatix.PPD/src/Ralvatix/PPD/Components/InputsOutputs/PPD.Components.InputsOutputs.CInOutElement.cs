using System;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;

namespace Ralvatix.PPD.Components.InputsOutputs
{
    /// <summary>
    /// Обобщённый объект ввода-вывода
    /// </summary>
    public class CInOutElement : IName
    {
        /// <summary>
        /// Код сообщения журнала об ошибке компонента
        /// </summary>
        private const Int32 CompErrorMessage = 14;

        /// <summary>
        /// Every input, output and register owns its own queue, keyed in the disk cache by project
        /// ID and this element's ID.
        /// </summary>
        protected СDataQueue m_CDataQueue = new СDataQueue(); 
        /// <summary>
        /// Компонент, частичным объектом которого является текущий 
        /// объект ввода-вывода
        /// </summary>
        protected CComponent m_pComponent = null;
        /// <summary>
        /// Имя объекта
        /// </summary>
        protected String m_sName;
        /// <summary>
        /// Тип данных, которые будут передаваться посредством объекта 
        /// ввода-вывода
        /// </summary>
        protected ETypeCode m_nType;
        /// <summary>
        /// Идентификатор типа данных
        /// </summary>
        protected Guid m_vType = Guid.Empty;
        /// <summary>
        /// Идентификатор объекта ввода-вывода
        /// </summary>
        protected Guid m_vID = Guid.Empty;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="pComponent">Компонент, частичным объектом которого
        /// является текущий объект ввода-вывода</param>
        /// <param name="vID">Идентификатор объекта ввода-вывода</param>
        /// <param name="sName">Имя объекта</param>
        /// <param name="nType">Тип данных, которые будут передаваться 
        /// посредством объекта ввода-вывода</param>
        /// <param name="vType">Идентификатор типа данных (для сложного
        /// типа)</param>
        public CInOutElement(CComponent pComponent, Guid vID,
            String sName, ETypeCode nType, Guid vType)
        {
            m_vID = vID;
            m_pComponent = pComponent;
            m_sName = sName;
            m_nType = nType;
            m_vType = vType;
        }


        /// <summary>
        /// Доступ к типу данных объекта ввода-вывода
        /// </summary>
        public ETypeCode DataType { get { return m_nType; } }
        /// <summary>
        /// Доступ к идентификатору типа данных объекта ввода-вывода
        /// </summary>
        public Guid StructType { get { return m_vType; } }


        /// <summary>
        /// Доступ к имени
        /// </summary>
        public String Name { get { return m_sName; } set { m_sName = value; } }
        /// <summary>
        /// Доступ к компоненту, частичным объектом которого является 
        /// текущий объект ввода-вывода
        /// </summary>
        public CComponent ParentComponent { get { return m_pComponent; } }
        /// <summary>
        /// Доступ к идентификатору объекта ввода-вывода
        /// </summary>
        public Guid ID { get { return m_vID; } set { m_vID = value; } }

        /// <summary>
        /// Обновление данных по типу объекта ввода-вывода
        /// </summary>
        /// <param name="nType">Тип данных, которые будут передаваться 
        /// посредством объекта ввода-вывода</param>
        /// <param name="vType">Идентификатор типа данных (для сложного
        /// типа)</param>
        internal void UpdateType(ETypeCode nType, Guid vType)
        {
            // Queued data is dropped when the type code changes, or, for Struct, when the
            // structure ID changes; for other types a changed vType keeps the data.
            if (m_nType != nType || (m_nType == ETypeCode.Struct && m_vType != vType))
                ClearData();

            m_nType = nType;
            m_vType = vType;
        }

        /// <summary>
        /// Абстрактный метод, вызываемый для очистки информации о связях
        /// объекта ввода-вывода
        /// </summary>
        /// <param name="iProject">Интерфейс взаимодействия с проектом</param>
        public virtual void ClearLinks(IProjectFile iProject)
        {
        }

        /// <summary>
        /// Абстрактный метод, вызываемый для очистки данных объекта ввода-вывода
        /// </summary>
        public virtual void ClearData()
        {
            try
            {
                // Failures here are logged with code 14 and not passed on to the caller.
                m_CDataQueue.ClearContent(CSystemEnviroment.ObdCashFilePath, CSystemEnviroment.ProjectID, ID);
            }
            catch (Exception exc)
            {
                SystemLog.Message(m_pComponent, CompErrorMessage,
                    LogGravity.Average, exc);
            }
        }

        internal SDataPoint[] SwapQueue(Boolean bRemove)
        {
            return m_CDataQueue.SwapData(bRemove);
        }

        internal void SwapRestoreQueue(SDataPoint[] pPts)
        {
            m_CDataQueue.RestoreFromSwap(pPts);
        }

        /// <summary>
        /// Замораживает очередь данных
        /// </summary>
        public void Freeze()
        {
            try
            {
                // A failed swap-out is logged and not passed on; the points stay in memory and
                // the queue is not marked frozen by it.
                m_CDataQueue.Freeze(CSystemEnviroment.ObdCashFilePath, CSystemEnviroment.ProjectID, ID);
            }
            catch (Exception exc)
            {
                SystemLog.Message(m_pComponent, CompErrorMessage,
                    LogGravity.Average, exc);
            }
        }
        /// <summary>
        /// Упаковывает замороженные данные в очереди
        /// </summary>
        public void PackFreezedData()
        {
            try
            {
                m_CDataQueue.PackFreezedData(CSystemEnviroment.ObdCashFilePath, CSystemEnviroment.ProjectID, ID);
            }
            catch (Exception exc)
            {
                SystemLog.Message(m_pComponent, CompErrorMessage,
                    LogGravity.Average, exc);
            }
        }
        /// <summary>
        /// Свойство замороженности очереди
        /// </summary>
        public Boolean IsFreezed { get { return m_CDataQueue.IsFreezed; } }

        /// <summary>
        /// Задаёт количество точек, находящихся в подкачке
        /// </summary>
        /// <param name="nCount">Количество точек</param>
        internal void SetPointsInSwap(Int32 nCount)
        {
            // Sets the swap count, for example from a restored state; a count of zero or less
            // leaves the frozen flag as it was.
            m_CDataQueue.CountInSwap = nCount;
            if (nCount > 0)
                m_CDataQueue.IsFreezed = true;
        }
    }
}
