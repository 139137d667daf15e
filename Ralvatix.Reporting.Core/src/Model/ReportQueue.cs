/*
 * Runs queued report operations one at a time, in the order they were added, on a single
 * background thread. AddReportInQueue stores each data-and-callback pair under m_sync and then
 * signals the event. The worker wakes, takes one item under the lock and invokes its callback
 * outside the lock. Dispose stops the worker, waits for it, then discards any items still queued.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Microsoft.Reporting.WinForms;
using System.Data.SqlClient;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.DataSources;
using Ralvatix.Reporting.Core;
using Ralvatix.Tools.Logging;
using System.Threading;

namespace Ralvatix.Reporting.Core.Model
{
    internal class ReportQueue : IDisposable
    {
        class DescriptionReport
        {
            public ReportManager.OperationData Data;
            public Action<ReportManager.OperationData> Action;
        }
        /// <summary>
        /// Manual-reset, so it stays signalled while items remain. The worker resets it only after
        /// finding the queue empty under m_sync, and AddReportInQueue enqueues under that lock
        /// before calling Set, so a new item cannot be missed.
        /// </summary>
        private ManualResetEvent m_waitHandleDataInQueue;
        private bool m_isStop;
        private Queue<DescriptionReport> m_queueReports;
        private Thread m_threadProcessReports;

        public ReportQueue()
        {
            m_queueReports = new Queue<DescriptionReport>();
            m_waitHandleDataInQueue = new ManualResetEvent(false);

            m_threadProcessReports = new Thread(ProcessReportsFromQueue) { IsBackground = true };
            m_threadProcessReports.Start();
        }
        public void Dispose()
        {
            lock (m_sync)
            {
                m_isStop = true;
                m_waitHandleDataInQueue.Set();
            }

            // Join waits for any callback already running to finish before the event is closed.
            m_threadProcessReports.Join();

            lock (m_sync)
            {
                m_queueReports.Clear();
            }

            m_waitHandleDataInQueue.Close();
        }

        public void AddReportInQueue(ReportManager.OperationData data, Action<ReportManager.OperationData> action)
        {
            var descriptionReport = new DescriptionReport() { Data = data, Action = action };
            lock (m_sync)
            {
                m_queueReports.Enqueue(descriptionReport);
            }

            m_waitHandleDataInQueue.Set();
        }

        object m_sync = new object();
        private void ProcessReportsFromQueue()
        {
            while (true)
            {
                m_waitHandleDataInQueue.WaitOne();
                // The stop check comes before dequeuing, so after Dispose queued items are never
                // run.
                if (m_isStop) return;

                DescriptionReport descriptionReport;

                lock (m_sync)
                {
                    if (m_queueReports.Count.Equals(0))
                    {
                        // Once stopped the event stays set, or the stop signal would be lost.
                        if (!m_isStop)
                            m_waitHandleDataInQueue.Reset();
                        continue;
                    }

                    descriptionReport = m_queueReports.Dequeue();
                }

                // Invoked outside the lock, so callers can keep enqueuing while a report is being
                // generated.
                GenerateReport(descriptionReport);
            }
        }

        private static void GenerateReport(DescriptionReport descriptionReport)
        {
            descriptionReport.Action.Invoke(descriptionReport.Data);
        }
    }
}
