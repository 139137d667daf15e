/*
 * Reads raw history for one trend pen that is bound to an attribute. Open turns the pen's
 * attribute binding into a history reader obtained from the manager. ReadRaw then forwards
 * time-range requests to that reader, and Dispose releases it. Calls must follow that order:
 * reading before a successful Open throws, and so does reading after Dispose. Failures while
 * obtaining the reader or reading from it are logged as warnings instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Ralvatix.Tools;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
	internal class TrendPenReader : IDisposable
	{
		public bool IsOpen
		{
			get { return m_syncReader != null; }
		}

		public bool Open(IHistoricalManager manager, object owner, PenSourceInfo penSource)
		{
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			else if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			else if (penSource == null)
			{
				throw new ArgumentNullException("penSource");
			}
			else if (!penSource.Binding.IsBinding)
			{
				throw new ArgumentException(Strings.TrendPenNotBound);
			}
			else
			{
				try
				{
					// The binding is cast to an attribute binding. Its locator supplies the
					// object, tag and attribute names, and the same binding supplies the history
					// settings group name.
					var attributeLocator = ((BindingToAttribute)penSource.Binding).AttributeLocator;
					m_syncReader = manager.QueryHistorySyncReader(attributeLocator.ObjectLocator, owner,
						attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName, ((BindingToAttribute)penSource.Binding).HistorySettingsGroupName);
				}
				catch (Exception exception)
				{
					var text = string.Format(CultureInfo.CurrentCulture, "Возникла ошибка запроса SyncReader для пера {0}.", owner.GetType().FullName);
					HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, text, exception );
					// Leaving the reader null keeps IsOpen false, and the false result tells the
					// caller the pen cannot be read.
					m_syncReader = null;
					return false;
				}
				return true;
			}
		}

		public AttributeValue[] ReadRaw(DateTime startTime, DateTime endTime, bool includeBounds)
		{
			if (m_disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
			else if (m_syncReader == null)
			{
				throw new InvalidOperationException();
			}
			else
			{
				AttributeValue[] attributes;
				try
				{
					m_syncReader.ReadRaw(startTime, endTime, includeBounds, out attributes);
				}
                catch (Exception exception)
				{
					const string text = "Возникла ошибка чтения трендов для пера примитива Тренд.";
					HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0, text, exception);
					// A failed read yields an empty array, so callers get no points instead of an
					// exception.
					attributes = new AttributeValue[0];
				}
				return attributes;
			}
		}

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
				// This is set in finally so the reader counts as disposed even when disposing the
				// history reader throws.
				m_disposed = true;
			}
		}

		private IHistorySyncReader m_syncReader;
		private bool m_disposed;
	}
}
