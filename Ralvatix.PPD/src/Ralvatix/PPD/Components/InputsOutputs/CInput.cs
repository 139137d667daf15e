/*
 * Receives data points from at most one connected output and queues them for its component to
 * read. PokeData adds a point to the inherited queue and raises the owning component's Updated
 * flag; readers then pull points through GetQueueValues, and IsQueueEmpty checks both the memory
 * queue and the swap count. Disconnecting can tell the output to drop the link too, passing false
 * back so the call does not bounce.
 */
using System;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.LogSupport;

namespace Ralvatix.PPD.Components.InputsOutputs
{
    public class CInput : CInOutElement, IInput
    {
#region Members

        protected IOutput m_pOutput;

#endregion

#region Constructors

        public CInput(CComponent pComponent, Guid vID, string sName, ETypeCode oType, Guid vType)
            : base(pComponent, vID, sName, oType, vType)
        {
        }

        ~CInput()
        {
        }

#endregion

#region IInput methods
        public void ConnectOutput(IOutput iOutput)
        {
            m_pOutput = iOutput;
        }
        public IOutput GetOutput()
        {
            return m_pOutput;
        }
        public void PokeData(SDataPoint sData)
        {
            m_CDataQueue.Enqueue(sData);
            // The flag is raised after the point is already queued, so any reader it triggers
            // finds the point present.
            this.m_pComponent.Updated = true;
        }

        public string GetName()
        {
            return base.Name;
        }
        public Guid GetComponentID()
        {
            return this.m_pComponent.ID;
        }
        public string GetComponentUserName()
        {
            return this.m_pComponent.UserName;
        }
        public SDataPoint[] GetQueueValues(int nMaxCount)
        {
            try
            {
                // Reads at most nMaxCount points, keyed by the cache file path, the project ID and
                // this input's ID.
                SDataPoint[] ret = m_CDataQueue.GetQueueValues(CSystemEnviroment.ObdCashFilePath, CSystemEnviroment.ProjectID, ID, nMaxCount);
                return ret;
            }
            catch (System.Exception ex)
            {
                // On failure the error is logged with code 14 and the same read is tried once
                // more; an exception from the retry reaches the caller.
                Ralvatix.TDS.Tools.LogSupport.SystemLog.Message(m_pComponent, 14, LogGravity.Error, ex);
                return m_CDataQueue.GetQueueValues(CSystemEnviroment.ObdCashFilePath, CSystemEnviroment.ProjectID, ID, nMaxCount);
            }
        }
        public bool IsQueueEmpty()
        {
            // Points held in swap still count, so the input is empty only when the memory queue is
            // empty and the swap count is zero or below.
            return m_CDataQueue.IsEmpty() && m_CDataQueue.CountInSwap <= 0;
        }
        public int PointsInQueue
        {
            get { return m_CDataQueue.PointsInQueue; }
        }
        public int NoFreezPointInQueue
        {
            get { return m_CDataQueue.PointsNumberInQueue; }
        }
        
#endregion
        public void DisconnectOutput(bool bSayAboutDeletingToOutput)
        {
            // Nothing to do when no output is attached.
            if (m_pOutput == null)
                return;
            if (bSayAboutDeletingToOutput)
                m_pOutput.DisconnectInput(this, false);
            m_pOutput = null;
        }
        public override void ClearLinks(IProjectFile iProject)
        {
            DisconnectOutput(true);
        }
    }
}
