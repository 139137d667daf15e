/*
 * Supplies trend pen data by reading history synchronously. Open asks the historical manager for a
 * synchronous reader matching the pen's attribute binding. Each ReadRaw passes its interval, count
 * and bounds flag straight to that reader and returns what it produces. Read failures are logged
 * and become an empty array, so callers see only the disposed and unbound exceptions.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData.TrendPenReaders
{
    using System;
    using System.Windows.Forms;
    using System.Globalization;
    using System.Runtime.Versioning;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Ralvatix.Clients.OPCClient;
    using Ralvatix.GraphicEngine.Primitives;
    using Ralvatix.InterfaceProvider;
    using Ralvatix.ObjectModel;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
    using Ralvatix.Reporting;
    using Ralvatix.Tools;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
    /// <summary>
    /// Источник данных для пера на основе <see cref="IHistorySyncReader"/>
    /// </summary>
    internal sealed class SyncPenReader : IPenReader
    {
        private bool m_disposed;
        private IHistorySyncReader m_syncReader;

        #region IDisposable Members
        /// <summary>
        /// The finally sets the disposed flag even if the reader's Dispose throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_syncReader != null)
                {
                    m_syncReader.Dispose();
                    m_syncReader = null;
                }
            }
            finally
            {
                m_disposed = true;
            }
        }

        #endregion

        #region IPenReader Members

        public bool IsOpen
        {
            get { return (m_syncReader != null); }
        }

        /// <summary>
        /// Returns true whenever the query did not throw, even if the manager returned null; in
        /// that case IsOpen reports false and ReadRaw throws InvalidOperationException.
        /// </summary>
        public bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
        {
            try
            {
                AttributeDescriptorLocator locator = ((BindingToAttribute)penSource.Binding).AttributeLocator;
                m_syncReader = manager.QueryHistorySyncReader(locator.ObjectLocator, owner, locator.TagDescriptorName,
                    locator.AttributeDescriptorName, ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture, "Возникла ошибка запроса SyncReader для пера {0}.", owner.GetType().FullName);

                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, message, ex);

                m_syncReader = null;
                return false;
            }

            return true;
        }

        public AttributeValue[] ReadRaw(DateTime startTime, DateTime endTime, int count, bool includeBounds)
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.GetType().FullName);

            //если пера не привязано к историческому серверу, вызов запроса данных недопустим
            if (m_syncReader == null)
                throw new InvalidOperationException();

            AttributeValue[] values;
            try
            {
                // Blocks the caller until the reader returns; count is passed on to the reader.
                m_syncReader.ReadRaw(startTime, endTime, count, includeBounds, out values);
            }
            catch (Exception ex)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Возникла ошибка чтения трендов для пера примитива Тренд.", ex);
                // On failure an empty array is returned, so to callers a failed read looks the
                // same as an interval with no data.
                values = new AttributeValue[0];
            }
            return values;
        }
        #endregion

    }

}
