/*
 * Wraps one script module so it can be compiled and checked apart from its project. The
 * constructor clones the module and its assembly, or creates a new assembly when the module has
 * none, then empties that assembly and adds only the clone. Compiling therefore touches only the
 * copies, never the caller's objects. Validate() compiles and can show error message boxes,
 * BuildBinaryAssembly compiles and returns the binary or null, and Validate(Guid) queues the clone
 * with the verify manager. Dispose releases the cloned assembly.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
using System.Diagnostics;
using Ralvatix.Tools.Scripting.VerificationServices;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Scripting
{
	internal sealed class WebServiceScriptChecker: IScriptChecker
	{
		#region Fields

		private readonly WebServiceScriptModule m_module;

		private readonly WebServiceScriptAssembly m_scriptAssembly;

		private bool m_showErrorMessageBoxes = true;

		#endregion

		#region Constructor
		
		public WebServiceScriptChecker( ScriptModule module )
		{
			Constraints.CheckNotNull( module , "module" );

			// The module is cloned and the assembly is emptied before AddModule, so the checked
			// assembly holds exactly this clone. Client is then set from the original, so the
			// clone's Name and generated code refer to the caller's client object.
			m_module = (WebServiceScriptModule)module.Clone();
			if( module.ScriptAssembly == null )
				m_scriptAssembly = new WebServiceScriptAssembly();
			else
				m_scriptAssembly = (WebServiceScriptAssembly)module.ScriptAssembly.Clone();
			m_scriptAssembly.RemoveModules();
			m_module.Client = module.Client;

			m_scriptAssembly.AddModule( m_module );
		}

		#endregion

		#region Properties

		public ScriptModule CheckedScriptModule
		{
			get
			{
				return m_module;
			}
		}

		public ScriptError ScriptError
		{
			get
			{
				return m_scriptAssembly.ScriptError;
			}
		}

		public bool ShowErrorMessageBoxes
		{
			get
			{
				return m_showErrorMessageBoxes;
			}
			set
			{
				m_showErrorMessageBoxes = value;
			}
		}

		#endregion

		#region Methods

		public bool Validate()
		{
			return m_scriptAssembly.Compile( m_showErrorMessageBoxes , true );
		}

		public byte[] BuildBinaryAssembly()
		{
			m_scriptAssembly.Compile( false, false, !ScriptingLog.Trace.Switch.ShouldTrace( TraceEventType.Information ), m_module.Name );
			if( m_scriptAssembly.IsCompiled )
			{
				byte[] source = m_scriptAssembly.GetBinaryAssembly();

				// The caller receives its own array, so changing it does not change the array that
				// GetBinaryAssembly returned.
				byte[] destination = new byte[source.Length];
				source.CopyTo( destination , 0 );

				return destination;
			}

			return null;
		}

		public void Validate( Guid targetId )
		{
			ScriptVerifyManager.Instance.AddScriptModule( targetId, m_module );
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if( m_scriptAssembly != null )
				m_scriptAssembly.Dispose();
		}

		#endregion

		public void SetScriptCode(string code)
		{
			
		}
	}
}
