using System;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Security;

using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Logging
{
	/// <summary>
	/// Class <c>RotatingXmlWriterTraceListener</c> provides everything needed to write and store
	/// XML-based logs
	/// </summary>
	internal class RotatingXmlWriterTraceListener : XmlWriterTraceListener
	{
		/// <summary>
		/// Upper bound on candidate names tried in UpdateFileName before falling back to the given
		/// name.
		/// </summary>
		private const int OpenAttempts = 500;
		private readonly string		m_fileName		= string.Empty;
		private const string SyncName = "{F9854CA9-D637-4b8c-9872-665D45EEA078}";
		/// <summary>
		/// Constructor creates a listener and stores the supplied file name
		/// </summary>
		/// <param name="filename">Name to use for the log file</param>
		private RotatingXmlWriterTraceListener(string filename)
			: base(filename)
		{
			m_fileName = filename;
			// Flushing straight away makes the base writer create the file, so the size check has
			// a file to inspect.
			Writer.Flush();
		}
		/// <summary>
		/// The Create static method validates the constructor parameters and handles any
		/// exceptions that would be thrown during construction
		/// </summary>
		/// <param name="fileName">Name to use for the log file</param>
		/// <returns>A RotatingXmlWriterTraceListener ready for use</returns>
		public static RotatingXmlWriterTraceListener Create(string fileName)
		{
			// The lock spans the probe and the construction so another process cannot take the
			// chosen name between them.
			using (FileSync fileSync=new FileSync(SyncName))
			{
				return new RotatingXmlWriterTraceListener(UpdateFileName(fileName));
			}
		}

		/// <summary>
		/// Method <c>TraceData</c> wraps calls to base.TraceData so that exceptions can be handled
		/// </summary>
		/// <param name="eventCache">An instance of <c>TraceEventCache</c></param>
		/// <param name="source">The source to be traced</param>
		/// <param name="eventType">One of the <c>TraceEventType</c> values specifying the event type for this trace entry</param>
		/// <param name="id">The identifier for this trace</param>
		/// <param name="data">The trace data</param>
		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
		{
			// Only IOException is caught and published; other exceptions from the base listener
			// reach the trace caller.
			try
			{
				CheckFileSize();
				base.TraceData(eventCache,source,eventType,id,data);
			}
			catch (IOException ex)
			{
				// Publish failure
				IOErrorPublisher.Publish(this,ex);
			}
		}
		/// <summary>
		/// Method <c>TraceEvent</c> wraps calls to base.TraceData so that exceptions can be handled
		/// </summary>
		/// <param name="eventCache">An instance of <c>TraceEventCache</c></param>
		/// <param name="source">The source to be traced</param>
		/// <param name="eventType">One of the <c>TraceEventType</c> values specifying the event type for this trace entry</param>
		/// <param name="id">The identifier for this trace</param>
		/// <param name="message">The message to be traced</param>
		public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
		{
			try
			{
				CheckFileSize();
				base.TraceEvent(eventCache,source,eventType,id,message);
			}
			catch (IOException ex)
			{
				// Publish failure
				IOErrorPublisher.Publish(this,ex);
			}
		}
		/// <summary>
		/// Method <c>TraceTransfer</c> wraps calls to base.TraceData so that exceptions can be handled
		/// </summary>
		/// <param name="eventCache">An instance of <c>TraceEventCache</c></param>
		/// <param name="source">The source to be traced</param>
		/// <param name="id">The identifier for this trace</param>
		/// <param name="message">The message to be traced</param>
		/// <param name="relatedActivityId">A trace entry inserted when logical operations are transferred to another thread</param>
		public override void TraceTransfer(TraceEventCache eventCache, string source, int id, string message, Guid relatedActivityId)
		{
			try
			{
				CheckFileSize();
				base.TraceTransfer(eventCache,source,id,message,relatedActivityId);
			}
			catch (IOException ex)
			{
				// Publish failure
				IOErrorPublisher.Publish(this,ex);
			}
		}
		/// <summary>
		/// Method <c>TraceData</c> wraps calls to base.TraceData so that exceptions can be handled
		/// </summary>
		/// <param name="eventCache">An instance of <c>TraceEventCache</c></param>
		/// <param name="source">The source to be traced</param>
		/// <param name="eventType">One of the <c>TraceEventType</c> values specifying the event type for this trace entry</param>
		/// <param name="id">The identifier for this trace</param>
		/// <param name="data">The trace data</param>
		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
		{
			try
			{
				CheckFileSize();
				base.TraceData(eventCache,source,eventType,id,data);
			}
			catch (IOException ex)
			{
				// Publish failure
				IOErrorPublisher.Publish(this,ex);
			}
		}
		/// <summary>
		/// Method <c>TraceEvent</c> wraps calls to base.TraceData so that exceptions can be handled
		/// </summary>
		/// <param name="eventCache">An instance of <c>TraceEventCache</c></param>
		/// <param name="source">The source to be traced</param>
		/// <param name="eventType">One of the <c>TraceEventType</c> values specifying the event type for this trace entry</param>
		/// <param name="id">The identifier for this trace</param>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
		{
			try
			{
				CheckFileSize();
				base.TraceEvent(eventCache,source,eventType,id,format,args);
			}
			catch (IOException ex)
			{
				// Publish failure
				IOErrorPublisher.Publish(this,ex);
			}
		}
		/// <summary>
		/// Method <c>Flush</c> wraps calls to base.TraceData so that exceptions can be handled
		/// </summary>
		public override void Flush()
		{
			try
			{
				base.Flush();
			}
			catch (IOException ex)
			{
				// Publish failure
				IOErrorPublisher.Publish(this,ex);
			}
		}
		/// <summary>
		/// Method <c>CheckFileSize</c> checks the log file size and backs it up if necessary
		/// </summary>
		private void CheckFileSize()
		{
			// The same named FileSync as Create serialises rotation against other listeners using
			// this name, so two writers never move the same file at once.
			using (FileSync fileSync=new FileSync(SyncName))
			{
				try
				{
					if (File.Exists(m_fileName))
					{
						FileInfo info=new FileInfo(m_fileName);
						// Rotation is checked before every write, so a file can exceed
						// MaxLogFileSize by at most one entry before it is moved aside.
						if (info.Length>Log.MaxLogFileSize)
						{
							// The base class writes through Writer, so it must be closed before
							// the file can be moved; setting it to null relies on the base
							// reopening the writer on the next write.
							Writer.Close();
							Writer=null;
							string	noext=Path.GetFileNameWithoutExtension(m_fileName);
							string	ext=Path.GetExtension(m_fileName);
							string	old1=Path.Combine(info.DirectoryName, noext+"_old1"+ext);
							// Rotation keeps at most two older copies: old1 moves to old2
							// (replacing any existing old2), then the current file becomes old1.
							if (File.Exists(old1))
							{
								FileInfo info2=new FileInfo(old1);
								string	old2=Path.Combine(info.DirectoryName, noext+"_old2"+ext);
								if (File.Exists(old2))
								{
									File.Delete(old2);
								}
								info2.MoveTo(old2);
								// After the MoveTo above, old1 normally no longer exists, so this
								// delete matters only if something recreated it in between;
								// File.Delete does nothing for a missing file.
								File.Delete(old1);
							}
							info.MoveTo(old1);
						}
					}
				}
				catch (Exception ex)
				{
					// Rotation failures are written to Trace rather than thrown, so a failed
					// rotate still lets the caller append to the current file.
					Trace.WriteLine(ex);
				}
			}
		}
		/// <summary>
		/// Method UpdateFileName writes to the log file to ensure it is not locked 
		/// </summary>
		/// <param name="fileName">Full path to log file</param>
		/// <returns>Updated file name if necessary</returns>
		private static string UpdateFileName(string fileName)
		{
			// The fileName passed in should be the full path to the file.  The loop below appends an 
			// incrementer to the file name if the file is being used.  However, the Path functions below 
			// won't know the path is a file name if the file can't be opened and the intended file name 
			// is not guaranteed so the path needs to be defined separately for each attempt
			string	dir=Path.GetDirectoryName(fileName);
			string	noext=Path.GetFileNameWithoutExtension(fileName);
			string	ext=Path.GetExtension(fileName);
			string	toOpen=fileName;

			for (int i=0;i<OpenAttempts;i++)
			{
				try
				{
					// Opening in append mode and closing at once only tests that the file can be
					// written; existing content is kept.
					using (StreamWriter writer=new StreamWriter(toOpen,true))
					{
						return toOpen;
					}
				}
				catch (IOException)
				{
					//*** Try another file
				}
				// The fallback name puts the attempt index before the extension, e.g. "app.xml"
				// fails at i=0 and "app0.xml" is tried next, then "app1.xml", up to "app498.xml".
				toOpen=Path.Combine(dir,noext)+i+ext;
			}
			// When all attempts fail the original name is returned, so construction may still
			// throw from the base constructor.
			return fileName;
		}
	}
}
