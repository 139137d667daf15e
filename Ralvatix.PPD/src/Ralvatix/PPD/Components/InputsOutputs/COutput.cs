/*
 * Queues the data points its component produces and fans them out to the connected inputs.
 * SetValue keeps the port's current type in step with incoming points and marks a type change
 * before queuing. TransferData then empties the queue: points are dropped with no listener, moved
 * as-is with one, or cloned for each extra listener. The link is kept on both sides, and each
 * disconnect path calls the input with false so the input does not call back.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD.Components.InputsOutputs
{
    public class COutput : CInOutElement, IOutput
    {
#region Members

        protected List<IInput> m_pInputs = new List<IInput>();

#endregion

#region Constructors

        public COutput(CComponent pComponent, Guid vID, string sName, ETypeCode oType, Guid vType)
            : base(pComponent, vID, sName, oType, vType)
        {
        }

        ~COutput()
        {
        }

#endregion
#region IOutput methods

        public bool ConnectInput(IInput pInput)
        {
            // Each input is listed once, so a repeat call changes nothing; the result is true in
            // both cases.
            if (m_pInputs.Contains(pInput))return true;
            m_pInputs.Add(pInput);
            return true;
        }

        Guid IOutput.ID
        {
            get { return this.ID; }
        }
        public string GetName()
        {
            return base.Name;
        }
        public void SetValue(SDataPoint sData)
        {
            // A different simple type flags the point and makes it the port's new type, and the
            // type Guid is copied only for structs. For structs of the same simple type, the Guid
            // is compared next: with the port at Struct A and a point at Struct B, the first test
            // matches, the second differs, so the point is flagged and the port adopts B.
            if (m_nType != sData.SimpleType())
            {
                sData.nCommand |= ECommands.TypeChange;
                if (sData.pData.m_nType == ETypeCode.Struct)
                {
                    m_vType = sData.pData.m_vType;
                }
                m_nType = sData.pData.m_nType;
            }
            else if (m_nType == ETypeCode.Struct && sData.ComplexType() != m_vType)
            {
                sData.nCommand |= ECommands.TypeChange;
                m_vType = sData.pData.m_vType;
            }


            // The point is queued after the flag is set, so listeners receive it with the flag.
            m_CDataQueue.Enqueue(sData);
        }
        public IEnumerable<IInput> GetInputs()
        {
            return m_pInputs;
        }
        public Guid GetComponentID()
        {
            return this.m_pComponent.ID;
        }
        public string GetComponentUserName()
        {
            return this.m_pComponent.UserName;
        }
#endregion
#region COutput methods

        internal void TransferData()
        {
            if (m_pInputs.Count <= 0)
            {    // Если выходной порт не имеет слушателей все входящие данные удаляются
                while (!m_CDataQueue.IsEmpty())
                {
                    SDataPoint sData;
                    m_CDataQueue.Dequeue(out sData);
                    // Kill is called on each drained point, since no input receives it.
                    sData.Kill();
                }
            }
            else
                if (m_pInputs.Count == 1)
                {    // Если выходной порт имеет только одного слушателя, то данные передаются без лишнего копирования
                    while (!m_CDataQueue.IsEmpty())
                    {
                        SDataPoint sData;
                        m_CDataQueue.Dequeue(out sData);
                        m_pInputs[0].PokeData(sData);
                    }
                }
                else
                {    // Если выходной порт имеет нескольких слушателей, то данные передаются каждому с копированием
                    while (!m_CDataQueue.IsEmpty())
                    {
                        SDataPoint sData;
                        m_CDataQueue.Dequeue(out sData);
                        // For n inputs, n-1 clones go to inputs 1 and up and the original goes to
                        // input 0. With 3 inputs, that is 2 clones plus the original.
                        for (int idx = 1; idx < m_pInputs.Count; ++idx)
                            m_pInputs[idx].PokeData(sData.Clone());
                        m_pInputs[0].PokeData(sData);
                    }
                }
        }

        internal void RemoveAllInputs()
        {
            foreach (var item in m_pInputs)
            {
                // false keeps the input from calling DisconnectInput, which would remove from
                // m_pInputs while this loop is still running.
                item.DisconnectOutput(false);
            }
            m_pInputs.Clear();
        }

        #endregion




        public void DisconnectInput(IInput iInput, bool bSayAboutDeletingToInput)
        {
            // An input that is not in the list is ignored. A listed one is told to drop its output
            // link, with false so it does not call back, and is then removed.
            int i = m_pInputs.IndexOf(iInput);
            if (i >=0)
            {
                m_pInputs[i].DisconnectOutput(false);
                m_pInputs.RemoveAt(i);
            }                
        }
        public override void ClearLinks(IProjectFile iProject)
        {
            RemoveAllInputs();
        }
        public void GetDataType(out ETypeCode nType, out Guid vTypeID)
        {
            // Returns the type last set by SetValue; the Guid is only updated from points whose
            // type is Struct.
            nType = m_nType;
            vTypeID = m_vType;
        }
    }
}
