/*
 * Derives one working status for a project from the statuses of its reservation-managed items, and
 * triggers the project's exit signal on repeated failure. InitCalculateWorkingStatus fills the
 * per-item dictionary and subscribes to each manager's ChangeWorkingState. Each change event
 * updates its item's entry and recomputes the overall status. On a second nonoperable result under
 * runtime conditions, it switches to EndWorking and sends the exit signal once.
 * CurrentWorkingStatus and CheckNonoperabilityStatus expose the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Reservation;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    public sealed class WorkingStatusService : IWorkingStatusService
    {
        /// <summary>
        /// Set once EndWorking is chosen, so later nonoperable events never send the exit signal
        /// again.
        /// </summary>
        private bool m_flagExit;
        private readonly object m_syncObject;
        private readonly Project m_owner;
        private WorkingStatus m_workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Undefined);
        private readonly Dictionary<Guid, WorkingStatus> m_projectItemsWorkingStatus = new Dictionary<Guid, WorkingStatus>();
        /// <summary>
        /// Time of the last nonoperable overall status. It stays MinValue until the first one and
        /// is not cleared when the status recovers.
        /// </summary>
        private DateTime m_lastNonoperabilityStatus = DateTime.MinValue;

        public WorkingStatusService(Project owner)
        {
            m_owner = owner;
            m_syncObject = new object();
        }

        public void InitCalculateWorkingStatus()
        {
            m_workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Undefined);

            // With an undefined server status nothing is registered. If the dictionary is still
            // empty, CalculateWorkingStatus then leaves the Undefined status in place.
            if (m_owner.ServerStatus != ServerStatusEnum.Undefined)
            {
                //Индикатор работы 2-ого компьютера
                foreach (IProjectItem item in m_owner.ProjectItems)
                {
                    LocalProjectItem localProjectItem = item as LocalProjectItem;
                    if (localProjectItem != null)
                    {
                        if (localProjectItem.ProjectItemType == ProjectItemType.Normal)
                        {
                            // Every Normal local item gets an entry, even without reservation.
                            // Entries that no manager updates stay Undefined, which counts as
                            // operable.
                            if (!m_projectItemsWorkingStatus.ContainsKey(localProjectItem.Id))
                                m_projectItemsWorkingStatus.Add(localProjectItem.Id, new WorkingStatus(DateTime.Now, WorkingStatusEnum.Undefined));

                            ReservationManager manager = ((ReservationManager)localProjectItem.GetService(typeof(ReservationManager)));
                            if ((manager != null) && (manager.IsReservation))
                            {
                                // Items under reservation restart from MinValue and Undefined.
                                // Subscribing before DirectUpdateWorkingStatus means a
                                // ChangeWorkingState raised during that call reaches the handler.
                                m_projectItemsWorkingStatus[localProjectItem.Id] = new WorkingStatus();

                                manager.ChangeWorkingState += OnProjectItemChangeWorkingStatus;
                                manager.DirectUpdateWorkingStatus();
                            }
                        }
                    }
                }
            }
        }

        public bool CheckNonoperabilityStatus()
        {
            // The MinValue test rules out the parameterless snapshot. Every status computed in
            // this class carries the current UTC time.
            if ((m_workingStatus.Value == WorkingStatusEnum.Nonoperability) && (m_workingStatus.LastChangingTime != DateTime.MinValue))
            {
                return true;
            }
            return false;
        }

        public void CalculateWorkingStatus()
        {
            // An empty dictionary leaves the previous status untouched. One Nonoperability entry
            // decides the result, and anything else, Undefined included, gives Operability.
            // Example: entries Undefined and Operability give Operability. Adding a Nonoperability
            // entry gives Nonoperability, which returns before the trace line.
            if ((m_projectItemsWorkingStatus != null) && (m_projectItemsWorkingStatus.Count > 0))
            {
                lock (m_syncObject)
                {
                    List<WorkingStatus> list = new List<WorkingStatus>(m_projectItemsWorkingStatus.Values);

                    for (int i = 0; i < list.Count; i++)
                    {
                        WorkingStatus status = list[i];
                        if (status.Value == WorkingStatusEnum.Nonoperability)
                        {
                            m_workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Nonoperability);
                            return;
                        }
                    }

                    m_workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Operability);
                    
                }
            }
            ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Resources.Strings.CurrentWorkingStatus, TypeUtilities.GetEnumValueDisplayName(m_workingStatus.Value, typeof(WorkingStatusEnum)), m_workingStatus.LastChangingTime));
        }

        private void OnProjectItemChangeWorkingStatus(object sender, WorkingStatusEventArgs workingStatusArgs)
        {
            ReservationManager manager = (ReservationManager)sender;
            ProjectItemBoundObject boundObject = manager;
            Guid id = boundObject.ProjectItem.Id;
            // Events for ids not registered at init leave the dictionary alone but still cause a
            // recalculation below.
            if (m_projectItemsWorkingStatus.ContainsKey(id))
                m_projectItemsWorkingStatus[id] = workingStatusArgs.Status;
            ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0,  m_owner.ServerStatus + " " + boundObject.ProjectItem.Name + " " + workingStatusArgs.Status.LastChangingTime + " " + workingStatusArgs.Status.Value);
            CalculateWorkingStatus();
            // The first nonoperable result only records its time. A later one exits, provided a
            // nonoperable time is already recorded, reservation is supported, the project is in
            // runtime, the server status is defined and no exit is under way. Example: item A
            // fails, so its time is recorded; the next event while any item is still nonoperable
            // switches to EndWorking and sends the signal.
            if (m_workingStatus.Value == WorkingStatusEnum.Nonoperability)
            {
                if ((m_lastNonoperabilityStatus != DateTime.MinValue) &&(m_owner.IsReservationSupport) && (m_owner.IsRuntime) && (m_owner.ServerStatus != ServerStatusEnum.Undefined) &&(!m_flagExit))
                {
                    lock (m_syncObject)
                    {
                        m_flagExit = true;
                        m_workingStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.EndWorking);
                        ExitSendSignal();
                    }
                }
                m_lastNonoperabilityStatus = m_workingStatus.LastChangingTime;
            }
        }

        private void ExitSendSignal()
        {
            // Sends only an EndWorking snapshot, and only when the project exposes an exit signal.
            if (m_workingStatus.Value == WorkingStatusEnum.EndWorking)
            {
                ISignal<WorkingStatus> exitSignal = m_owner.ExitSignal;
                if (exitSignal != null)
                    exitSignal.Send(m_workingStatus);
            }
        }

        /// <summary>
        /// Returns the latest snapshot. Each update replaces the whole immutable object, so a
        /// reader never gets a time and a value from different updates.
        /// </summary>
        public WorkingStatus CurrentWorkingStatus
        {
            get
            {
                return m_workingStatus;
            }
        }
    }
}
