using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Macros
{
	/// <summary>
	/// Missing from the first commit: the macros of a project item (its custom service). Their script
	/// modules are compiled together in one <see cref="MacroScriptAssembly"/>; a started macro runs
	/// its module from it.
	/// </summary>
	[Serializable]
	public sealed class MacroManager : ProjectItemBoundObject, IDeserializationCallback
	{
		public static readonly Guid Id = new Guid("{3B7E2C41-9A5D-4F08-8C6E-1D2F4A6B8C90}");

		private readonly List<Macro> m_macroList = new List<Macro>();
		[NonSerialized]
		private MacroCollection m_macros;
		[NonSerialized]
		private MacroScriptAssembly m_scriptAssembly;
		[NonSerialized]
		private Macro[] m_loadedMacros;

		public MacroManager()
		{
			m_macros = new MacroCollection(this, m_macroList);
		}

		private MacroManager(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
			// The macros are complete only once the whole graph is read (OnDeserialization).
			m_loadedMacros = (Macro[])info.GetValue("Macros", typeof(Macro[]));
			m_macros = new MacroCollection(this, m_macroList);
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Macros", m_macroList.ToArray());
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if (m_loadedMacros != null)
				m_macroList.AddRange(m_loadedMacros);
			m_loadedMacros = null;
		}

		[field: NonSerialized]
		public event CollectionChangeEventHandler MacrosChanged;

		[Browsable(false)]
		public MacroCollection Macros
		{
			get { return m_macros; }
		}

		private MacroScriptAssembly ScriptAssembly
		{
			get
			{
				if (m_scriptAssembly == null)
				{
					m_scriptAssembly = new MacroScriptAssembly();
					m_scriptAssembly.AddReference("System.Drawing.dll");
					m_scriptAssembly.AddReference("System.Windows.Forms.dll");
				}
				return m_scriptAssembly;
			}
		}

		/// <summary>
		/// Adds the module of a registered macro to the macros' assembly.
		/// </summary>
		public void AddModule(ScriptModule module)
		{
			ScriptAssembly.AddModule(module);
		}

		public void RemoveModule(ScriptModule module)
		{
			ScriptAssembly.RemoveModule(module);
		}

		/// <summary>
		/// Compiles the macros when needed and creates the running script of the macro; null when
		/// the macros do not compile.
		/// </summary>
		internal MacroScript StartScript(Macro macro)
		{
			Constraints.CheckNotNull(macro, "macro");
			if (!ScriptAssembly.IsCompiled && !ScriptAssembly.Compile())
				return null;
			return ScriptAssembly.Run(new[] { macro.ScriptModule }, ProjectItem);
		}

		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(MacroManager))
				return this;
			return base.GetService(serviceType);
		}

		internal void OnMacrosChanged(Macro item, CollectionChangeAction action)
		{
			if (action == CollectionChangeAction.Add)
				RegisterChild(item);
			else if (action == CollectionChangeAction.Remove)
				UnregisterChild(item, true);
			IsDirty = true;
			CollectionChangeEventHandler handler = MacrosChanged;
			if (handler != null)
				handler(this, new CollectionChangeEventArgs(action, item));
		}

		protected override void OnCompleteLoading(SerializationType loadingType)
		{
			foreach (Macro macro in m_macroList)
				RegisterChild(macro);
			base.OnCompleteLoading(loadingType);
		}
	}
}
