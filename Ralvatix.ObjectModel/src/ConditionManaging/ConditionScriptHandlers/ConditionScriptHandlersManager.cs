using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
	/// <summary>
	/// Represents an object that manages the condition handler scripts used by a project.
	/// </summary>
	[Serializable]
	internal sealed class ConditionScriptHandlersManager : ProjectItemBoundObject
	{
		/// <summary>
		/// A unique identifier for the project item type.
		/// </summary>
		public static readonly Guid Id = new Guid("{948EA734-C798-492a-B4A1-62CC8160A4D5}");

		/// <summary>
		/// Owned by this manager for its whole lifetime; its dirty flag feeds IsDirty and is reset
		/// on every save and load.
		/// </summary>
		private readonly ConditionScriptHandlerScriptAssembly m_scriptAssembly;

		#region IFrameworkBoundObject Members

		/// <summary>
		/// Gets a value indicating whether the object or its scripts have unsaved changes.
		/// </summary>
		public override bool IsDirty
		{
			get { return m_scriptAssembly.IsDirty || base.IsDirty; }
		}

		#endregion

		#region IServiceProvider Members

		public override object GetService(Type serviceType)
		{
			// Only requests for this exact type are answered; any other service type yields null.
			if (serviceType != typeof(ConditionScriptHandlersManager))
				return null;

			return this;
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ConditionScriptHandlersManager"/> class.
		/// </summary>
		public ConditionScriptHandlersManager()
		{
			m_scriptAssembly = new ConditionScriptHandlerScriptAssembly();
		}

		#region ISerializable Members

		/// <summary>
		/// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize
		/// the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		/// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission.
		/// </exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Avoid sending scripts in an invalid state to the server.
			if (!m_scriptAssembly.IsCompiled)
				m_scriptAssembly.Compile(false, false);
			// Cleared after the compile (its first compile adds the fixed references, which marks
			// the assembly changed), so a serialized copy never reports unsaved script changes.
			m_scriptAssembly.IsDirty = false;
			// Added after the compile attempt, so the stored assembly carries the result of that
			// compile.
			info.AddValue("ScriptAssembly", m_scriptAssembly);
		}

		private ConditionScriptHandlersManager(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			m_scriptAssembly = (ConditionScriptHandlerScriptAssembly)info.GetValue("ScriptAssembly", typeof(ConditionScriptHandlerScriptAssembly));
			// A freshly deserialized manager starts clean even if the stored assembly was marked
			// dirty.
			m_scriptAssembly.IsDirty = false;
		}

		#endregion

		#region IConditionScriptHandlerManagerService Members

		public IDictionary<string, IConditionScript> GetConditionScripts(TagDescriptorType tagDescriptorType)
		{
			return m_scriptAssembly.GetConditionScripts(tagDescriptorType);
		}

		public void AddModule(ScriptModule scriptModule)
		{
			m_scriptAssembly.AddModule(scriptModule);
		}

		public void RemoveModule(ScriptModule scriptModule)
		{
			m_scriptAssembly.RemoveModule(scriptModule);
		}

		#endregion

		/// <summary>
		/// Compiles and runs the scripts when the item is created, and stops them when it is
		/// removed; other states only reach the base handler.
		/// </summary>
		protected override void OnDesignModeChanging(ProjectItemState state)
		{
			if (state == ProjectItemState.Creating)
			{
				// All scripts inside the assembly should be validated before working.
				if (!m_scriptAssembly.IsCompiled)
					m_scriptAssembly.Compile();
				// If there are no errors then run the scripts.
				if (m_scriptAssembly.IsCompiled)
					m_scriptAssembly.Run();
			}
			else
			{
				// Only the Stopping state stops the scripts, and only when they are running.
				if (state != ProjectItemState.Starting &&
					state == ProjectItemState.Stopping &&
					(m_scriptAssembly.IsRunning))
					// Stopping scripts.
					m_scriptAssembly.Stop();
			}
			// Runs after the scripts have been started or stopped.
			base.OnDesignModeChanging(state);
		}
	}
}
