/*
 * Builds support reports as zip archives in the host's local settings folder and passes them to
 * UnsafeNativeMethods.SendMail, addressed to HostConfiguration.Instance.SupportEmail2. Each public
 * Send method first writes the version archive, which holds the loaded assemblies and machine
 * details from WriteEnvironment. Where needed it also writes a second archive of logs, one
 * exception, several exceptions or a message, then sends both with a subject from MakeSubject.
 * When SendMail returns false, an ErrorSendFilesDialog is shown with the same paths, and a finally
 * block then deletes the temporary archives. The Save helpers log failures as warnings instead of
 * throwing, so sending goes ahead even if an archive was not written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.WinAPI;
using Ralvatix.Tools.Zipping;

namespace Ralvatix.Tools.Logging
{
	public static class TechnicalSupportUtilities
	{
		#region Private constants

		/// <summary>
		/// Fixed archive names inside LocalSettingsPath; the Save, Delete and Send methods each
		/// rebuild the same paths from them, and GetXmlFileName derives the temporary XML name by
		/// swapping the extension.
		/// </summary>
		private const string AssemblyVersionInfoFileName = "AssemblyVersionInfo.zip";
		private const string ExceptionInfoFileName = "ExceptionInfo.zip";
		private const string ExceptionsInfoFileName = "ExceptionsInfo.zip";
		private const string MessageInfoFileName = "MessageInfo.zip";
		private const string LogsInfoFileName = "Logs.zip";

		#endregion
		#region Public methods

		/// <summary>
		/// Sends the version archive together with an archive of the existing log files; both
		/// archives are removed in the finally block whether sending succeeds, fails or throws.
		/// </summary>
		public static void Send()
		{
			String assemblyVersionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName);
			String logsInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, LogsInfoFileName);

			// The paths above are built before saving, and a failing Save helper only logs, so
			// SendMail may be handed a path that was never written.
			SaveVersionInfo();
			SaveLogsInfo();

			try
			{
				Boolean result = UnsafeNativeMethods.SendMail(MakeSubject(Strings.Message), HostConfiguration.Instance.SupportEmail2,
					assemblyVersionInfoFile, logsInfoFile, Strings.MessageMailBody);

				if (!result)
				{
					using (ErrorSendFilesDialog dialog = new ErrorSendFilesDialog("Logs", assemblyVersionInfoFile, logsInfoFile))
						dialog.ShowDialog();
				}
			}
			finally
			{
				DeleteVersionInfo();
				DeleteLogsInfo();
			}
		}

		/// <summary>
		/// Sends the version archive with the caller's file attached as it is; the caller's file is
		/// deleted afterwards as well.
		/// </summary>
		public static void Send(String file)
		{
			String assemblyVersionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName);

			SaveVersionInfo();

			try
			{
				Boolean result = UnsafeNativeMethods.SendMail(MakeSubject(Strings.Message), HostConfiguration.Instance.SupportEmail2,
					assemblyVersionInfoFile, file, Strings.MessageMailBody);

				if (!result)
				{
					using (ErrorSendFilesDialog dialog = new ErrorSendFilesDialog(Path.GetFileNameWithoutExtension(file),
						file, assemblyVersionInfoFile))
						dialog.ShowDialog();
				}
			}
			finally
			{
				DeleteVersionInfo();
				// Unlike the other deletions here, this call is not wrapped, so an error deleting
				// the caller's file propagates after DeleteVersionInfo has already run.
				File.Delete(file);
			}
		}

		/// <summary>
		/// Zips the given file into LocalSettingsPath under its own base name, so report.log
		/// becomes report.zip, and sends that; any failure dialog is shown over owner.
		/// </summary>
		public static void SendAsZip(String file, IWin32Window owner)
		{
			String zipFileName = Path.GetFileNameWithoutExtension(file) + ".zip";
			String fileName = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, zipFileName);

			try
			{
				ZipFile(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, zipFileName), file);
			}
			catch (Exception ex)
			{
				// If zipping fails, the original file is attached unzipped instead, so the send
				// still goes ahead.
				fileName = file;

				Log.TraceWarning(Log.System, ex);
			}

			String assemblyVersionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName);

			SaveVersionInfo();

			try
			{
				Boolean result = UnsafeNativeMethods.SendMail(MakeSubject(Strings.Message), HostConfiguration.Instance.SupportEmail2,
					assemblyVersionInfoFile, fileName, Strings.MessageMailBody);

				if (!result)
				{
					using (ErrorSendFilesDialog dialog = new ErrorSendFilesDialog(Path.GetFileNameWithoutExtension(fileName),
						fileName, assemblyVersionInfoFile))
						dialog.ShowDialog(owner);
				}
			}
			finally
			{
				DeleteVersionInfo();
				// Both the source file and the archive are removed. When zipping failed, fileName
				// equals file, which is normally gone by this point, so the Exists check skips a
				// second delete.
				DeleteFile(file);

				if (File.Exists(fileName))
					DeleteFile(fileName);
			}
		}

		/// <summary>
		/// Writes the exception's ToString text and the environment details into their own archive
		/// and sends it next to the version archive; isCritical only changes the subject text.
		/// </summary>
		public static void SendException(Exception exception, Boolean isCritical)
		{
			Constraints.CheckNotNull(exception, "exception");

			String assemblyVersionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName);
			String exceptionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ExceptionInfoFileName);

			SaveVersionInfo();
			SaveExceptionInfo(exception);

			try
			{
				Boolean result = UnsafeNativeMethods.SendMail(MakeSubject(isCritical ? Strings.Critical_Exception : Strings.Exception),
					HostConfiguration.Instance.SupportEmail2, assemblyVersionInfoFile, exceptionInfoFile, Strings.MessageMailBody);

				if (!result)
				{
					using (ErrorSendFilesDialog dialog = new ErrorSendFilesDialog("Exception",
						assemblyVersionInfoFile, exceptionInfoFile))
						dialog.ShowDialog();
				}
			}
			finally
			{
				DeleteVersionInfo();
				DeleteExceptionInfo();
			}
		}

		/// <summary>
		/// Works like SendException, but each exception of the array gets its own element in one
		/// archive. An empty array yields an archive with only the environment attributes, and a
		/// null element makes SaveExceptionsInfo fail and only log.
		/// </summary>
		public static void SendExceptions(Exception[] exceptions, Boolean isCritical)
		{
			Constraints.CheckNotNull(exceptions, "exceptions");

			String assemblyVersionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName);
			String exceptionsInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ExceptionsInfoFileName);

			SaveVersionInfo();
			SaveExceptionsInfo(exceptions);

			try
			{
				Boolean result = UnsafeNativeMethods.SendMail(MakeSubject(isCritical ? Strings.Critical_Exception : Strings.Exception),
					HostConfiguration.Instance.SupportEmail2, assemblyVersionInfoFile, exceptionsInfoFile, Strings.MessageMailBody);

				if (!result)
				{
					using (ErrorSendFilesDialog dialog = new ErrorSendFilesDialog("Exceptions",
						assemblyVersionInfoFile, exceptionsInfoFile))
						dialog.ShowDialog();
				}
			}
			finally
			{
				DeleteVersionInfo();
				DeleteExceptionsInfo();
			}
		}

		/// <summary>
		/// message must be non-empty. A null additionalMessages makes the loop in SaveMessageInfo
		/// throw; that error is only logged and no message archive is written.
		/// </summary>
		public static void SendMessage(String message, String[] additionalMessages)
		{
			Constraints.CheckNotNullOrEmpty(message, "message");

			String assemblyVersionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName);
			String messageInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, MessageInfoFileName);

			SaveVersionInfo();
			SaveMessageInfo(message, additionalMessages);

			try
			{
				Boolean result = UnsafeNativeMethods.SendMail(MakeSubject(Strings.Message), HostConfiguration.Instance.SupportEmail2,
					assemblyVersionInfoFile, messageInfoFile, Strings.MessageMailBody);

				if (!result)
				{
					using (ErrorSendFilesDialog dialog = new ErrorSendFilesDialog("Message",
						assemblyVersionInfoFile, messageInfoFile))
						dialog.ShowDialog();
				}
			}
			finally
			{
				DeleteVersionInfo();
				DeleteMessageInfo();
			}
		}

		/// <summary>
		/// Sends only the version archive, using the SendMail overload that takes a single
		/// attachment.
		/// </summary>
		public static void SendLoadedAssemblies()
		{
			String assemblyVersionInfoFile = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName);

			SaveVersionInfo();

			try
			{
				Boolean result = UnsafeNativeMethods.SendMail(MakeSubject(Strings.Version), HostConfiguration.Instance.SupportEmail2,
					assemblyVersionInfoFile, Strings.MessageMailBody);

				if (!result)
				{
					using (ErrorSendFilesDialog dialog = new ErrorSendFilesDialog("VersionInfo", assemblyVersionInfoFile))
						dialog.ShowDialog();
				}
			}
			finally
			{
				DeleteVersionInfo();
			}
		}

		#endregion
		#region Private methods

		private static String MakeSubject(String text)
		{
			String productVersionNumber = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			productVersionNumber = productVersionNumber.Remove(productVersionNumber.LastIndexOf("."));
			return HostConfiguration.Instance.Name + " " + productVersionNumber + " " + text;
		}

		/// <summary>
		/// Collects into Logs.zip the log file of each trace source for which Log.IsAllLog is
		/// false; sources whose file does not exist are skipped, so the archive may hold no files.
		/// </summary>
		private static void SaveLogsInfo()
		{
			try
			{
				String fileName = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, LogsInfoFileName);
				using (ZipFile zipFile = new ZipFile(fileName))
				{
					foreach (var traceSource in Log.GetTraceSources())
					{
						if (!Log.IsAllLog(traceSource))
						{
							String logFileName = Log.MakeLogFileName(traceSource.Name);
							if (File.Exists(logFileName))
								zipFile.AddFile(logFileName);
						}
					}

					zipFile.Save();
				}
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		private static void DeleteLogsInfo()
		{
			try
			{
				File.Delete(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, LogsInfoFileName));
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		/// <summary>
		/// Writes an Assemblies document listing the CodeBase and FullName of every assembly loaded
		/// in the current AppDomain, then zips it as AssemblyVersionInfo.zip and removes the XML.
		/// </summary>
		private static void SaveVersionInfo()
		{
			try
			{
				String xmlFileName = GetXmlFileName(AssemblyVersionInfoFileName);

				using (XmlTextWriter writer = new XmlTextWriter(xmlFileName, Encoding.UTF8))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("Assemblies");
					// WriteEnvironment emits attributes, so it must come right after
					// WriteStartElement and before any child element or text.
					WriteEnvironment(writer);

					foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						writer.WriteStartElement("Assembly");

						try
						{
							// CodeBase throws NotSupportedException for dynamic assemblies; those
							// get the placeholder text instead, so every Assembly element still
							// has a CodeBase child.
							writer.WriteElementString("CodeBase", assembly.CodeBase);
						}
						catch (NotSupportedException)
						{
							writer.WriteElementString("CodeBase", "<generated>");
						}

						writer.WriteElementString("FullName", assembly.FullName);
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.WriteEndDocument();
				}

				// The XML is deleted only after zipping succeeds; if anything above throws, the
				// catch logs the error and the XML file may remain.
				ZipFile(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName), xmlFileName);

				DeleteFile(xmlFileName);
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		/// <summary>
		/// For example, MessageInfo.zip maps to MessageInfo.xml in LocalSettingsPath.
		/// </summary>
		private static String GetXmlFileName(String fileName)
		{
			return Path.Combine(HostConfiguration.Instance.LocalSettingsPath, Path.GetFileNameWithoutExtension(fileName) + ".xml");
		}

		/// <summary>
		/// Creates an archive at path holding the single file fileName. Exceptions are left to the
		/// caller, which is how SendAsZip notices a failed zip.
		/// </summary>
		private static void ZipFile(String path, String fileName)
		{
			using (ZipFile zipFile = new ZipFile(path))
			{
				zipFile.AddFile(fileName);
				zipFile.Save();
			}
		}

		/// <summary>
		/// Deletes a file but logs instead of throwing, so cleanup in finally blocks cannot hide an
		/// earlier exception or stop the deletions that follow.
		/// </summary>
		private static void DeleteFile(String path)
		{
			try
			{
				File.Delete(path);
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		/// <summary>
		/// Removes the version archive; like the other Delete helpers it logs failures rather than
		/// throwing.
		/// </summary>
		private static void DeleteVersionInfo()
		{
			try
			{
				File.Delete(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, AssemblyVersionInfoFileName));
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		/// <summary>
		/// Writes the message, each additional message and the current call stack as CDATA sections
		/// under a Message root, then zips the XML and removes it.
		/// </summary>
		private static void SaveMessageInfo(String message, IEnumerable<String> additionalMessages)
		{
			try
			{
				String xmlFileName = GetXmlFileName(MessageInfoFileName);

				using (XmlTextWriter writer = new XmlTextWriter(xmlFileName, Encoding.UTF8))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("Message");
					WriteEnvironment(writer);

					writer.WriteStartElement("Content");
					writer.WriteCData(message);
					writer.WriteEndElement();

					writer.WriteStartElement("AdditionalMessages");
					foreach (String additionalMessage in additionalMessages)
					{
						writer.WriteStartElement("Item");
						writer.WriteCData(additionalMessage);
						writer.WriteEndElement();
					}

					writer.WriteEndElement();

					writer.WriteStartElement("Stack");
					// StackTrace(true) asks for file and line information. The trace is taken
					// here, so it starts inside this method, followed by the SendMessage frame and
					// its callers.
					writer.WriteCData((new StackTrace(true)).ToString());
					writer.WriteEndElement();

					writer.WriteEndElement();
					writer.WriteEndDocument();
				}

				ZipFile(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, MessageInfoFileName), xmlFileName);

				DeleteFile(xmlFileName);
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		private static void DeleteMessageInfo()
		{
			try
			{
				File.Delete(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, MessageInfoFileName));
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		/// <summary>
		/// The whole exception text, including the inner exceptions and stack that ToString
		/// produces, goes into one CDATA section directly under the root, after the environment
		/// attributes.
		/// </summary>
		private static void SaveExceptionInfo(Exception exception)
		{
			try
			{
				String xmlFileName = GetXmlFileName(ExceptionInfoFileName);

				using (XmlTextWriter writer = new XmlTextWriter(xmlFileName, Encoding.UTF8))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("Exception");
					WriteEnvironment(writer);
					writer.WriteCData(exception.ToString());
					writer.WriteEndElement();
					writer.WriteEndDocument();
				}

				ZipFile(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ExceptionInfoFileName), xmlFileName);

				DeleteFile(xmlFileName);
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		private static void DeleteExceptionInfo()
		{
			try
			{
				File.Delete(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ExceptionInfoFileName));
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		private static void SaveExceptionsInfo(IEnumerable<Exception> exceptions)
		{
			try
			{
				String xmlFileName = GetXmlFileName(ExceptionsInfoFileName);

				using (XmlTextWriter writer = new XmlTextWriter(xmlFileName, Encoding.UTF8))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("Exceptions");
					WriteEnvironment(writer);

					foreach (Exception exception in exceptions)
					{
						writer.WriteStartElement("Exception");
						writer.WriteCData(exception.ToString());
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.WriteEndDocument();
				}

				ZipFile(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ExceptionsInfoFileName), xmlFileName);

				DeleteFile(xmlFileName);
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		private static void DeleteExceptionsInfo()
		{
			try
			{
				File.Delete(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ExceptionsInfoFileName));
			}
			catch (Exception ex)
			{
				Log.TraceWarning(Log.System, ex);
			}
		}

		/// <summary>
		/// Adds machine and process attributes to the element the writer has just opened: local
		/// time, host name, OS and runtime versions, working set in bytes and, when non-empty, the
		/// registration hardware ID.
		/// </summary>
		private static void WriteEnvironment(XmlWriter writer)
		{
			writer.WriteAttributeString("date", DateTime.Now.ToString());
			writer.WriteAttributeString("program", HostConfiguration.Instance.Name);
			writer.WriteAttributeString("os", Environment.OSVersion.ToString());
			writer.WriteAttributeString("framework", Environment.Version.ToString());
			writer.WriteAttributeString("workingSet", Environment.WorkingSet + " Bytes");
			if (!String.IsNullOrEmpty(ApplicationHost.Instance.RegistrationInformation.HardwareID))
				writer.WriteAttributeString("hardwareId", ApplicationHost.Instance.RegistrationInformation.HardwareID);

			// Processor and memory details come from WMI. Each query sits in its own try block, so
			// a failure only drops that one attribute and is traced at Information level.
			try
			{
				StringBuilder builder = new StringBuilder();

				foreach (ManagementObject mo in new ManagementClass("Win32_Processor").GetInstances())
				{
					// Instances are joined with "; ", so two processors give "A; B", where each
					// part reads speed MHz (family, manufacturer).
					if (builder.Length > 0)
						builder.Append("; ");

					PropertyData speedPropertyData = mo.Properties["CurrentClockSpeed"];
					PropertyData familyPropertyData = mo.Properties["Family"];
					PropertyData manufacturerPropertyData = mo.Properties["Manufacturer"];
					// A property lookup that yields null is written as ??? so that the format
					// keeps all three slots.
					builder.AppendFormat("{0} MHz ({1}, {2})",
						speedPropertyData != null ? speedPropertyData.Value : "???",
						familyPropertyData != null ? familyPropertyData.Value : "???",
						manufacturerPropertyData != null ? manufacturerPropertyData.Value : "???");
				}

				writer.WriteAttributeString("processor", builder.ToString());
			}
			catch (Exception ex)
			{
                Log.System.TraceData(TraceEventType.Information, 0, ex);
			}

			try
			{
				StringBuilder builder = new StringBuilder();

				// Each memory module is formatted as capacity Bytes (type - memory type,
				// manufacturer) and joined the same way as the processors.
				foreach (ManagementObject mo in new ManagementClass("Win32_PhysicalMemory").GetInstances())
				{
					if (builder.Length > 0)
						builder.Append("; ");

					PropertyData capacityPropertyData = mo.Properties["Capacity"];
					PropertyData memoryTypePropertyData = mo.Properties["MemoryType"];
					PropertyData manufacturerPropertyData = mo.Properties["Manufacturer"];
					builder.AppendFormat("{0} Bytes (type - {1}, {2})",
						capacityPropertyData != null ? capacityPropertyData.Value : "???",
						memoryTypePropertyData != null ? memoryTypePropertyData.Value : "???",
						manufacturerPropertyData != null ? manufacturerPropertyData.Value : "???");
				}

				writer.WriteAttributeString("memory", builder.ToString());
			}
			catch (Exception ex)
			{
                Log.System.TraceData(TraceEventType.Information, 0, ex);
			}
		}

		#endregion
	}
}
