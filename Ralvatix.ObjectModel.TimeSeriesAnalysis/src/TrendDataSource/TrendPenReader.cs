/*
 * Wraps one trend pen's history access: Open resolves the pen's attribute binding and asks the
 * historical manager first for an asynchronous and then for a synchronous reader. ReadRaw serves a
 * time range from the synchronous reader while also starting an asynchronous read whose completion
 * goes only through EndReadRaw. Open must succeed before ReadRaw, which otherwise throws
 * InvalidOperationException. Dispose releases both readers and makes every later ReadRaw throw
 * ObjectDisposedException.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using HistoricalServiceLog = Ralvatix.ObjectModel.HistoricalService.HistoricalServiceLog;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource
{
    /// <summary>
    /// Reader that pairs a synchronous and an asynchronous history reader for one tag attribute. It
    /// counts as open only once the synchronous reader exists.
    /// </summary>
    class TrendPenReader : IDisposable
    {
        /// <summary>
        /// Set only when Open completes both queries; its null state is what IsOpen and ReadRaw
        /// test.
        /// </summary>
        private IHistorySyncReader _syncReader;
        /// <summary>
        /// Assigned before the synchronous reader, so it stays set while the reader counts as
        /// closed if the second query fails; Dispose still releases it then.
        /// </summary>
        private IHistoryAsyncReader1 _asyncReader;
        private bool _disposed;

        public bool IsOpen
        {
            get { return _syncReader != null; }
        }

        public bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
        {
            Constraints.CheckNotNull(manager, "manager");
            Constraints.CheckNotNull(owner, "owner");
            Constraints.CheckNotNull(penSource, "penSource");

            // An unset or non-binding binding is a caller error and throws, unlike failures inside
            // the queries below.
            if (penSource.Binding == null || !penSource.Binding.IsBinding)
            {
                throw new ArgumentException(Resources.Strings.TrendPenNotBound);
            }

            // Each query failure is logged and reported by returning false instead of throwing, so
            // a pen with missing history leaves the reader closed without stopping the display.
            try
            {
                // The cast sits inside the try, so a binding that is not a BindingToAttribute ends
                // as a logged warning and false rather than an InvalidCastException.
                AttributeDescriptorLocator locator = ((BindingToAttribute)penSource.Binding).AttributeLocator;
                _asyncReader = manager.QueryHistoryAsyncReader(locator.ObjectLocator, owner, locator.TagDescriptorName, locator.AttributeDescriptorName,
                    ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);
            }
            catch (Exception exception)
            {
                // The message names only the owner's type, not the pen itself.
                string message = String.Format(CultureInfo.CurrentCulture, "Возникла ошибка запроса AsyncReader для пера {0}.", owner.GetType().FullName);
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, message, exception);
                _asyncReader = null;
                return false;
            }

            // Reached only after the asynchronous reader was obtained.
            try
            {
                AttributeDescriptorLocator locator = ((BindingToAttribute)penSource.Binding).AttributeLocator;
                _syncReader = manager.QueryHistorySyncReader(locator.ObjectLocator, owner, locator.TagDescriptorName, locator.AttributeDescriptorName,
                    ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);
            }
            catch (Exception exception)
            {
                string message = String.Format(CultureInfo.CurrentCulture, "Возникла ошибка запроса SyncReader для пера {0}.", owner.GetType().FullName);
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, message, exception);
                _syncReader = null;
                return false;
            }

            return true;
        }

        public AttributeValue[] ReadRaw(DateTime startTime, DateTime endTime, bool includeBounds)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            // A reader whose Open returned false, or that was never opened, has no synchronous
            // reader and is rejected here.
            if (_syncReader == null)
            {
                throw new InvalidOperationException();
            }

            AttributeValue[] tagValues;

            try
            {
                // The asynchronous read is fired and its failure only logged; the returned data
                // always comes from the synchronous read below.
                _asyncReader.BeginReadRaw(startTime, endTime, 0, includeBounds, new AsyncCallback(EndReadRaw), null);
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0,
                    "Возникла ошибка чтения трендов для пера примитива Тренд.", exception);
            }

            try
            {
                _syncReader.ReadRaw(startTime, endTime, includeBounds, out tagValues);
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0,
                    "Возникла ошибка чтения трендов для пера примитива Тренд.", exception);
                // A failed synchronous read returns an empty array, which callers treat as no data
                // for the period.
                tagValues = new AttributeValue[0];
            }

            return tagValues;
        }

        /// <summary>
        /// Completion callback for the read started in ReadRaw; EndReadRaw's result is discarded
        /// and only failures are logged.
        /// </summary>
        private void EndReadRaw(IAsyncResult ar)
        {
            // The field is read once into a local so the null check and the call use the same
            // reference; if Dispose has already cleared it, the completion is ignored.
            IHistoryAsyncReader1 asyncReader = _asyncReader;
            if (asyncReader == null)
            {
                return;
            }

            try
            {
                asyncReader.EndReadRaw(ar);
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0,
                    "Возникла ошибка чтения трендов для пера примитива Тренд.", exception);
            }
        }

        /// <summary>
        /// The disposed flag is set even when disposing a reader throws, so later reads fail with
        /// ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Each field is cleared only after its Dispose returns, so a second Dispose after
                // a successful one only sets the flag again.
                if (_syncReader != null)
                {
                    // The synchronous reader goes first, so IsOpen turns false before the
                    // asynchronous reader is released.
                    _syncReader.Dispose();
                    _syncReader = null;
                }

                if (_asyncReader != null)
                {
                    _asyncReader.Dispose();
                    _asyncReader = null;
                }
            }
            finally
            {
                _disposed = true;
            }
        }
    }
}
