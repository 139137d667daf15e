/*
 * Writes a binary debug-info file listing each script module with breakpoints, for the external
 * debugger. Each qualifying module becomes a ScriptInfo holding its enabled breakpoints, its
 * arguments and the script function names to debug. All of them are wrapped in one ScriptDebugInfo
 * and written with BinaryFormatter to "modules<assemblyId>.debuginfo" in the temp folder.
 * DebugScriptManager passes the debugger that path built from the GUID without dashes, so
 * assemblyId must be in that form for the file to be found.
 */
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ralvatix.Tools.Scripting.DebugScript
{
	/// <summary>
	/// DebugSerilizeHelper
	/// </summary>
	public class DebugSerializeHelper
	{
		/// <summary>
		/// Serealize all brakpoints
		/// </summary>
		public void SerializeAllBreakpoints(IList<ScriptModule> moduleList, String sourceFilePath, String assemblyId)
		{
			// A null or empty list writes nothing, and any older file for this id is left as it
			// is.
			if (moduleList != null && moduleList.Count > 0)
			{
				try
				{

					List<ScriptInfo> serializableModules = new List<ScriptInfo>();

					// create serializable object for each module
					//
					foreach (ScriptModule module in moduleList)
					{
						// Modules without breakpoints are skipped. A module whose breakpoints are
						// all disabled still gets an entry, with an empty breakpoint list.
						if (module.BreakPointsCount > 0)
						{
							List<Breakpoint> breakpoints = new List<Breakpoint>();
							List<ArgumentInfo> arguments = new List<ArgumentInfo>();

							foreach (Breakpoint bp in module.Breakpoints)
							{
								if (bp.State == true)
								{
									breakpoints.Add(bp);
								}
							}

							foreach (Argument arg in (IEnumerable<Argument>)module.ArgumentEngine.Arguments)
							{
								// Arguments with an empty Id are left out of the list sent to the
								// debugger.
								if (arg.Id != System.Guid.Empty)
								{
									arguments.Add(new ArgumentInfo
										{
											Id = arg.Id,
											Name = arg.Name,
											NameForScript = arg.NameForScript,
											ScriptModuleId = module.UniqueScriptId
										});
								}
							}

							List<string> persentedAlgoritmNames = new List<string>();
							foreach (Breakpoint bp in breakpoints)
							{
								if (!string.IsNullOrEmpty(bp.AlgorithmName))
									if (!persentedAlgoritmNames.Contains(bp.AlgorithmName))
									{
										persentedAlgoritmNames.Add(bp.AlgorithmName);
								}
							}

							string algorithmName = NameUtilities.GetFullName(module);
							var funcPairs = ScriptNamesUtilites.GetScriptsName(module);

							// If no script names are found, one entry uses the module's full name:
							// "AttributeChanged" for bound-value modules, "Run" for all others.
							if (funcPairs == null)
							{
								funcPairs = new List<AlgoritmInfo>();

								if (module is BoundValueBasedScripting.BoundValueBasedScriptModule)
									funcPairs.Add(new AlgoritmInfo { FullName = algorithmName, NameInScript = "AttributeChanged" });
								else
									funcPairs.Add(new AlgoritmInfo { FullName = algorithmName, NameInScript = "Run" });
							}

							ScriptInfo scriptInfo = new ScriptInfo
							{
								ScriptsFullNames = funcPairs,
								ScriptModuleId = module.UniqueScriptId,
								CompileScriptModuleId = module.Id,
								BreakpointsList = breakpoints,
								ArgumentsList = arguments,
								SourceFilePath = sourceFilePath
							};

							serializableModules.Add(scriptInfo);
						}
					}
					
					// save serialized data to temporary file
					//
					string modulesFilePath = Path.Combine(Path.GetTempPath(), "modules" + assemblyId + ".debuginfo");

					// FileMode.Create replaces any file left by an earlier session.
					using (System.IO.Stream stream = new FileStream(modulesFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						BinaryFormatter serializer = new BinaryFormatter();
						ScriptDebugInfo scriptDebugInfo = new ScriptDebugInfo { ScriptsInfo = serializableModules };
						serializer.Serialize(stream, scriptDebugInfo);
					}
				}
				catch (Exception ex)
				{
					// Errors are only traced, so the caller cannot tell whether the file was
					// written.
					ScriptingLog.Trace.TraceData(TraceEventType.Information, 0, ex);
				}
			}
		}
	}
}
