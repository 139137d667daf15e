using Ralvatix.Tools.Logging;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.DebugScript
{
	/// <summary>
	/// Script debug manager
	/// </summary>
	public static class DebugScriptManager
	{
		#region Private Member Variables
		
		// identifier for say when the debugger ready to debugging
		private const String eventWaitHandleGuid = "{8B12F66C-F305-46e1-8AAE-D743629B59FB}";
		// element number in project tree, limit for saving time
		private const int TreeElementsLimit = 10000;

		private static Process s_debugger;
		/// <summary>
		/// Filled during the tree walk and read by DeleteTemporaryFiles, so it must not be cleared
		/// between a failed start and the cleanup.
		/// </summary>
		private static readonly List<Guid> reCompiledAssemblesIds = new List<Guid>(); //Collection for write assembles ID which was recompiled

		static private readonly object lockObject = new object();

		#endregion Private Member Variables

		#region Public Member Functions

		/// <summary>
		/// Gets the IsExistDebugger()
		/// </summary>
		/// <returns>bool - True if debugger exists otherwise false</returns>
		public static bool IsExistDebugger()
		{
			bool isExist = true;
			// A debugger that has exited is dropped here, so callers never see a dead process as
			// running.
			if (s_debugger == null)
			{
				isExist = false;
			}
			else if (s_debugger.HasExited)
			{
				s_debugger = null;
				isExist = false;
			}

			return isExist;
		}
		
		/// <summary>
		/// Start debug process
		/// </summary>
		/// <param name="rootObject">rootObject </param>
		/// <returns>bool - IsExistDebugger()</returns>
		public static bool StartDebug(IVisitable rootObject, string DebuggerFileName)
		{
			lock (lockObject)
			{
				if (!IsExistDebugger())
				{
					Constraints.CheckNotNull(rootObject, "rootObject");
					// Cleared before the walk so only assemblies recompiled in this session are
					// passed to the debugger and cleaned up later.
					reCompiledAssemblesIds.Clear();

					// search script with breakpoints and
					// recompile assembles in memory
					//
					WalkProjectTree(rootObject);

					// With no recompiled assemblies no debugger is started and the method returns
					// false.
					if (reCompiledAssemblesIds.Count > 0)
					{
						// identifier for synchronize with debugger
						Guid guid = new Guid(eventWaitHandleGuid);

						// fill arguments for start
						String args = String.Empty;
						args += "\"" + Application.ExecutablePath + "\"";
						args += " \"" + Log.LogFileFolder + "\"";
						args += " " + guid;

						// add path for assemble information
						foreach (Guid assemblyId in reCompiledAssemblesIds)
						{
							string assebmlyGuid = assemblyId.ToString().Replace("-", string.Empty);
							// Must match the file name written by SerializeAllBreakpoints:
							// "modules", the Guid without dashes, then ".debuginfo".
							args += " \"" + Path.GetTempPath() + "modules" + assebmlyGuid + ".debuginfo\"";
						}

						// prepare synchronize with debugger
						bool waitHandleCreated = false;
						// The handle is named so the debugger process can open the same event by
						// name and set it when ready.
						using (EventWaitHandle s = new EventWaitHandle(false, EventResetMode.ManualReset, guid.ToString(), out waitHandleCreated))
						{
							// Reset is needed because the handle may already exist and still be
							// set from an earlier session.
							s.Reset();

							// start debugger with all need argument
							s_debugger = Process.Start(Application.StartupPath + "\\" + DebuggerFileName, args);

							if (s_debugger != null)
							{
								bool signaled = false;
								// Waits at most 30 seconds, one second at a time, and stops early
								// if the debugger exits.
								for (int i = 0; i < 30; i++)
								{
									signaled = s.WaitOne(1000, false);

									// if happened error, end cycle
									if (s_debugger.HasExited || signaled)
									{
										break;
									}
								}

								// debugger didnt work
								if (!signaled)
								{
									// StopDebug takes the same lock again; this works because
									// Monitor locks are re-entrant on one thread.
									StopDebug();
									DeleteTemporaryFiles();
								}
							}
						}
					}
				}
			}

			return IsExistDebugger();
		}

		/// <summary>
		/// End debug process
		/// </summary>
		public static void StopDebug()
		{
			lock (lockObject)
			{
				if (IsExistDebugger())
				{
					s_debugger.CloseMainWindow();
					// If the debugger does not exit within 30 seconds, s_debugger is kept and
					// IsExistDebugger still reports it.
					if (s_debugger.WaitForExit(30000))
					{
						s_debugger = null;
					}
				}
			}
		}

		/// <summary>
		/// Clean temporary files
		/// </summary>
		public static void DeleteTemporaryFiles()
		{
			try
			{
				// remove all temporary files
				//
				foreach (Guid assemblyId in reCompiledAssemblesIds)
				{
					String guid = assemblyId.ToString().Replace("-", String.Empty);

					// delete toolkit source file
					//
					String logFolderPath = Log.LogFileFolder;
					// Keeps the folder part up to and including the last backslash.
					logFolderPath = logFolderPath.Substring(0, logFolderPath.LastIndexOf('\\') + 1);
					String sourceFilePath = logFolderPath + "source" + guid + ".txt";
					if (File.Exists(sourceFilePath))
					{
						File.Delete(sourceFilePath);
					}

					// delete intermediate xml file
					//
					String tempDebugInfoXmlFile = Path.GetTempPath() + "modules" + guid + ".xml";
					if (File.Exists(tempDebugInfoXmlFile))
					{
						File.Delete(tempDebugInfoXmlFile);
					}
				}

				// Cleared only when every delete succeeded; after an exception the ids remain.
				reCompiledAssemblesIds.Clear();
			}
			catch (Exception ex)
			{
				ScriptingLog.Trace.TraceData(TraceEventType.Information, 0, ex);
			}
		}
		#endregion Public Member Functions

		#region Private Member Functions

		/// <summary>
		/// Walk through project tree
		/// </summary>
		/// <param name="rootObject">current root</param>
		private static void WalkProjectTree(IVisitable rootObject)
		{
			try
			{
				if (rootObject != null)
				{
					SimpleTreeWalkerVisitor visitor = new SimpleTreeWalkerVisitor(VisitorWalkDirection.Downward);

					visitor.OnVisit += delegate(Object sender, EventArgs e)
					{
						List<Object> tempTree = visitor.TreeElements;

						// if processed to much data clear tree elements
						//
						if (tempTree.Count > TreeElementsLimit)
						{
							CheckScriptsWithBreakpoints(tempTree);
							tempTree.Clear();
						}
					};

					rootObject.AcceptVisitor(visitor);

					// another flushing
					//
					CheckScriptsWithBreakpoints(visitor.TreeElements);
				}
			}
			catch (Exception ex)
			{
				ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
				DeleteTemporaryFiles();
				throw;
			}
		}

		/// <summary>
		/// Returns info if the object is on some lib branch
		/// </summary>
		/// <param name="obj">current object</param>
		/// <returns>bool</returns>
		private static bool PertainToLibraryNode(Object obj)
		{
			bool isPertainToLibrary = obj is ILibraryObject;

			if (!isPertainToLibrary && obj != null)
			{
				// Walks up through any "Owner" property by reflection; it ends at null, at an
				// object with no Owner, or at a library object.
				PropertyInfo pInfo = obj.GetType().GetProperty("Owner");

				if (pInfo != null)
				{
					isPertainToLibrary = PertainToLibraryNode(pInfo.GetValue(obj, null));
				}
			}

			return isPertainToLibrary;
		}

		/// <summary>
		/// Recompile assembles with brakpoints
		/// </summary>
		/// <param name="scriptAssemblies">List of assemblies containing breakpoints</param>
		private static void ReCompileAssembliWithBreakPoints(IEnumerable<ScriptAssembly> scriptAssemblies)
		{
			foreach (ScriptAssembly assembly in scriptAssemblies)
			{
				// An assembly already recompiled in this session, for example one found in an
				// earlier batch, is not compiled again.
				if (!reCompiledAssemblesIds.Contains(assembly.Id))
				{
					assembly.Compile(true, false, false, null);

					reCompiledAssemblesIds.Add(assembly.Id);
				}
			}
		}

		/// <summary>
		/// Check scripts if contains breakpoints recompile and serialize it
		/// </summary>
		private static void CheckScriptsWithBreakpoints(List<Object> tree)
		{
			List<ScriptAssembly> scriptAssemblies = new List<ScriptAssembly>();
			List<Guid> assembliIds = new List<Guid>();

			// Find Scripts that with breakpoints
			foreach (Object obj in tree)
			{
				ScriptModule module = obj as ScriptModule;

				if (module != null && module.BreakPointsCount > 0 && module.ScriptAssembly != null)
				{
					if (!assembliIds.Contains(module.ScriptAssembly.Id))
					{
						bool isPertainToLibrary = false;
						
						// Modules whose owner sits under a library node are left out and are never
						// recompiled.
						if (module.Client != null && module.Client.OwnerObject != null)
						{
							isPertainToLibrary = PertainToLibraryNode(module.Client.OwnerObject);
						}


						if (!isPertainToLibrary)
						{
							assembliIds.Add(module.ScriptAssembly.Id);
							scriptAssemblies.Add(module.ScriptAssembly);
						}
					}
				}
			}

			// if exists recompile assembles in memory
			//
			ReCompileAssembliWithBreakPoints(scriptAssemblies);
		}
		#endregion
	}
}
