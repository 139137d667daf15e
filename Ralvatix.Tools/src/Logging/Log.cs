using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using Ralvatix.Tools.HostFramework;
using System.Windows.Forms;

namespace Ralvatix.Tools.Logging
{
	/// <summary>
	/// Provides the standard logging trace sources.
	/// </summary>
	public static class Log
	{
		private  const string AllSource = "All";
		private const string SystemSource = "System";
		private const string WarningsSource = "Warnings";
		
		private static TraceSource s_all;
		private static TraceSource s_system;
		private static TraceSource s_warnings;

		/// <summary>
		/// Guards s_sources, the registry of every source built by CreateTrace; take it before
		/// reading or changing the list.
		/// </summary>
		internal static readonly object s_sync = new object();		
		/// <summary>
		/// Held weakly so that the registry does not keep a source alive; entries whose target has
		/// been collected are pruned by GetTraceSources.
		/// </summary>
		private static readonly List<WeakReference> s_sources = new List<WeakReference>();

		internal static long s_maxFileSize;
		
		internal static string s_logFileFolder;
		/// <summary>
		/// Represents the trace source used for services in this application to write messages to the
		/// log file and to listeners.
		/// </summary>
		/// <remarks>
		/// Services can set the verbosity of trace messages by setting <see cref="TraceSource.Switch"/>
		/// to one of the <see cref="SourceLevels"/>.
		/// </remarks>
		public static TraceSource All
		{
			get { return s_all; }
		}

		/// <summary>
		/// Represents the trace source used for system messages written to the log file and to listeners.
		/// </summary>
		/// <remarks>
		/// Services can set the verbosity of trace messages by setting <see cref="TraceSource.Switch"/>
		/// to one of the <see cref="SourceLevels"/>.
		/// </remarks>
		public static TraceSource System
		{
			get { return s_system; }
		}

		/// <summary>
		/// Represents the trace source used for warning messages written to the log file and to listeners.
		/// </summary>
		/// <remarks>
		/// Services can set the verbosity of trace messages by setting <see cref="TraceSource.Switch"/>
		/// to one of the <see cref="SourceLevels"/>.
		/// </remarks>
		public static TraceSource Warnings
		{
			get { return s_warnings; }
		}

		/// <summary>
		/// Gets the maximum file size for a log file.
		/// </summary>
		public static long MaxLogFileSize
		{
			get { return s_maxFileSize; }
		}

		/// <summary>
		/// Gets the log file Folder name.
		/// </summary>
		public static string LogFileFolder
		{
			get { return s_logFileFolder; }
		}

		/// <summary>
		/// Creates the default trace sources.
		/// </summary>
		/// <remarks>
		/// Be sure to call this method before calling <see cref="Trace"/> methods.
		/// </remarks>
		public static void Create()
		{
			Trace.AutoFlush = true;
			LogGlobalConfigurationItem logItem = LoadConfiguration();
			// 5242880 bytes is 5 * 1024 * 1024, a 5 MB cap used when no configuration item is
			// returned.
			s_maxFileSize = logItem != null ? logItem.MaxLogFileSize : 5242880L;
			logItem = LoadConfiguration();
			s_logFileFolder = logItem != null ? logItem.LogFileFolder : LogGlobalConfigurationItem.DefaultLogFolder;
			// The folder and size must be set before these calls, because CreateTrace builds each
			// file name from LogFileFolder and creates that folder on disk.
			s_all = CreateTrace(AllSource, GetSourceLevels(AllSource, SourceLevels.All));
			s_system = CreateTrace(SystemSource, GetSourceLevels(SystemSource, SourceLevels.Warning));
			s_warnings = CreateTrace(WarningsSource, GetSourceLevels(WarningsSource, SourceLevels.Warning));
		}

		/// <summary>
		/// Creates the default trace sources with a given max file size.
		/// </summary>
		/// <remarks>
		/// Be sure to call this method before calling <see cref="Trace"/> methods.
		/// </remarks>
		/// <param name="maxFileSize">
		/// Maximum file size measured in bytes.
		/// </param>
		public static void Create(long maxFileSize)
		{
			Trace.AutoFlush = true;

			LogGlobalConfigurationItem logItem = LoadConfiguration();
			// Zero or a negative size leaves s_maxFileSize as it was, which is 0 on a first call,
			// since this overload reads no size from the configuration.
			if (maxFileSize > 0)
				s_maxFileSize = maxFileSize;

			logItem = LoadConfiguration();
			s_logFileFolder =  logItem!=null? logItem.LogFileFolder: LogGlobalConfigurationItem.DefaultLogFolder;
			s_all = CreateTrace(AllSource, GetSourceLevels(AllSource, SourceLevels.All));
			s_system = CreateTrace(SystemSource, GetSourceLevels(SystemSource, SourceLevels.Warning));
			s_warnings = CreateTrace(WarningsSource, GetSourceLevels(WarningsSource, SourceLevels.Warning));
		}
		
		/// <summary>
		///Use this method  to set Log Folder.
		/// </summary>
		/// <param name="defaultLogFolder">Log File folder.</param>
		/// <param name="defaultLogFileSize">Log File size in bytes.</param>
		public static void SetLogFolderName(string defaultLogFolder, long defaultLogFileSize)
		{
			if (!string.IsNullOrEmpty(defaultLogFolder))
				s_logFileFolder = defaultLogFolder;
			// Only zero is ignored; a negative size is stored as given.
			if (defaultLogFileSize != 0)
				s_maxFileSize = defaultLogFileSize;			
		}

		/// <summary>
		/// Writes to the All source first unless it is the target, then to the first live
		/// registered source whose name matches exactly. When none matches, the System source
		/// receives the data, so an unknown name is still logged.
		/// </summary>
		public static void TraceData(string traceSourceName, TraceEventType eventType, int eventId, object data)
		{
			if (traceSourceName != AllSource)
				s_all.TraceData(eventType, eventId, data);
			// Enumerated under s_sync, so a CreateTrace or GetTraceSources running on another
			// thread cannot change the list during this loop; the trace itself is written after
			// the lock is released.
			TraceSource target = null;
			lock (s_sync)
			{
				foreach( var traceItem in s_sources)
				{
					TraceSource aa = (TraceSource)traceItem.Target;
					if(aa != null && aa.Name.Equals(traceSourceName))
					{
						target = aa;
						break;
					}
				}
			}
			(target ?? System).TraceData(eventType, eventId, data);
		}

		/// <summary>
		/// Tracks exceptions without showing a dialog.
		/// </summary>
		public static void TraceException(this TraceSource source, TraceEventType eventType, Exception exception)
		{
			TraceException(source, eventType, exception, null, false);
		}

		public static void TraceWarning(this TraceSource source, Exception exception)
		{
			TraceException(source, TraceEventType.Warning, exception, null, false);
		}

		public static void TraceError(this TraceSource source, Exception exception)
		{
			TraceException(source, TraceEventType.Error, exception, null, false);
		}

		/// <summary>
		/// Tracks exceptions and displays an error dialog.
		/// </summary>
		public static void TraceException(this TraceSource source, TraceEventType eventType, Exception exception, IWin32Window parentWindow)
		{
			TraceException(source, eventType, exception, parentWindow, true);
		}

		public static void TraceException(this TraceSource source, TraceEventType eventType, Exception exception, IWin32Window parentWindow, bool IsShowUI)
		{
			// Every exception also reaches the All log; the check stops it from being written
			// there twice when source is All itself.
			if (!IsAllLog(source))
				All.TraceData(eventType, 0, exception);

			source.TraceData(eventType, 0, exception);
			// The dialog appears only when the host enables UI and the caller asks for it, so
			// unattended runs never block on a modal window.
			if (HostConfiguration.Instance.IsUIEnabled && IsShowUI)
			{
				using (var dialog = new MessageDialog(exception)) dialog.ShowDialog(parentWindow);
			}
		}

		public static void TraceWarning(this TraceSource source, Exception exception, IWin32Window parentWindow)
		{
			TraceException(source, TraceEventType.Warning, exception, parentWindow, true);
		}

		public static void TraceWarning(this TraceSource source, Exception exception, IWin32Window parentWindow, bool IsShowUI)
		{
			TraceException(source, TraceEventType.Warning, exception, parentWindow, IsShowUI);
		}

		public static void TraceError(this TraceSource source, Exception exception, IWin32Window parentWindow)
		{
			TraceException(source, TraceEventType.Error, exception, parentWindow, true);
		}

		public static void TraceError(this TraceSource source, Exception exception, IWin32Window parentWindow, bool IsShowUI)
		{
			TraceException(source, TraceEventType.Error, exception, parentWindow, IsShowUI);
		}

		/// <summary>
		/// Tracks exceptions and displays an error dialog.
		/// </summary>
		public static bool TraceCritical(TraceSource source, Exception exception)
		{
			return TraceCritical(source, exception, true);
		}

		/// <summary>
		/// Tracks exceptions and displays an error dialog.
		/// </summary>
		public static bool TraceCritical(TraceSource source, Exception exception, bool IsShowUI)
		{
			if (!IsAllLog(source))
				All.TraceData(TraceEventType.Critical, 0, exception);
			source.TraceData(TraceEventType.Critical, 0, exception);
			if (HostConfiguration.Instance.IsUIEnabled && IsShowUI)
            {
                // Returns true when the user cancels the critical error dialog, and also returns
                // true when no dialog is shown.
                using (var dialog = new CriticalErrorDialog(exception)) return dialog.ShowDialog() == DialogResult.Cancel;
			}
			return true;
		}

		public static TraceSource CreateTrace(string traceName)
		{
			return CreateTrace(traceName, SourceLevels.Error);
		}

		public static TraceSource CreateTrace(string traceName, SourceLevels levels)
		{
			// A level saved in settings under this name takes precedence over the levels passed
			// in.
			TraceSource source = new TraceSource(traceName, GetSourceLevels(traceName, levels));
			
			string fileName = MakeLogFileName(traceName);

			// Each source writes to its own file, "<module>_<name>Log.xml", in the log folder.
			source.Listeners.Add(RotatingXmlWriterTraceListener.Create(fileName));
			lock (s_sync)
			{
				s_sources.Add(new WeakReference(source));
			}				
			return source;
		}

		public static void SaveSourceLevels(TraceSource source)
		{
			SaveSourceLevels(source, true);
		}

		internal static TraceSource[] GetTraceSources()
		{
			lock (s_sync)
            {
				var result = new List<TraceSource>(s_sources.Count);
				var removable = new List<WeakReference>(s_sources.Count);
				// Get the list of strongly reference sources.
				foreach (WeakReference aWeakRef in s_sources)
				{
					TraceSource traceSource = (TraceSource)aWeakRef.Target;

					if (traceSource != null)
						result.Add(traceSource);
					else
						removable.Add(aWeakRef);
				}
				// Clean-up unreferenced sources.
				foreach (WeakReference removableItem in removable)
				{
					// The inner loop only confirms the item is still present before removing it.
					// List.Remove matches by reference for WeakReference, so one Remove per item
					// gives the same result.
					foreach (WeakReference weakRef in s_sources)
					{
						if (ReferenceEquals(removableItem, weakRef))
						{
							s_sources.Remove(removableItem);
							break;
						}
					}
				}
				return result.ToArray();
			}
		}

		/// <summary>
		/// Returns false and logs a warning to System, with no dialog parent, when the editor
		/// cannot be started.
		/// </summary>
		internal static bool ShowLogFile(string sourceName)
		{
			try
			{
				string fileName = MakeLogFileName(sourceName);
				Process.Start("notepad.exe", fileName);
			}
			catch (Exception ex)
			{				
				TraceWarning(System, ex, null);
				return false;
			}
			return true;
		}

		internal static bool IsAllLog(TraceSource traceSource)
		{
			return traceSource != null && (traceSource.Name == AllSource);
		}

		internal static string MakeFileName(string fileName)
		{	
			// Creates the folder on each call. This does nothing if it already exists and throws
			// if the path is invalid or access is denied.
			Directory.CreateDirectory(LogFileFolder);
			// The module's file name is put in front, so separate tools sharing one folder write
			// to separate files. For example, module "Viewer.exe" and name "AllLog.xml" give
			// "Viewer.exe_AllLog.xml".
			return Path.Combine(LogFileFolder, Path.GetFileName(HostConfiguration.GetModuleName()) + "_" + fileName) ;
		}

		internal static string MakeLogFileName(string logfileName)
		{
			return MakeFileName(logfileName + "Log.xml");
		}
		
		private static SourceLevels GetSourceLevels(string sourceName, SourceLevels defaultLevels)
		{
			LogGlobalConfigurationItem logItem = LoadConfiguration();
			// LoadConfiguration never returns null, so this dereference is covered. A source with
			// no saved entry gets the default levels.
			TraceSourceSettings sourceItem = logItem.TraceSources[sourceName];
			
			if (sourceItem == null)
				return defaultLevels;

			return sourceItem.SourceLevels;
		}

		internal static void SaveSourceLevels(TraceSource source, bool isSaveNow)
		{
			LogGlobalConfigurationItem logItem = LoadConfiguration();
			logItem.TraceSources[source.Name] = new TraceSourceSettings(source.Name, source.Switch.Level);
			// With isSaveNow false, the change stays in the in-memory item until something later
			// calls ApplyChanges.
			if (isSaveNow)
				logItem.ApplyChanges();
			
		}

		private static LogGlobalConfigurationItem LoadConfiguration()
		{
			LogGlobalConfigurationItem logItem = (LogGlobalConfigurationItem)GlobalConfiguration.GetItem(typeof(LogGlobalConfigurationItem));
			// Falls back to a fresh item with defaults so that callers never receive null. Nothing
			// is registered, so changes made to this fallback item are not kept.
			if (logItem == null)
				return new LogGlobalConfigurationItem();			
			return logItem;
		}
	}

}
