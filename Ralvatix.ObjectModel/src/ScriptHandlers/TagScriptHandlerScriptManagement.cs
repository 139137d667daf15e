/*
 * Two helpers for tag script handler scripts. TagScriptHandlerShowScriptHelper opens a named
 * handler's script through the view controller of its owner. ScriptChecker compiles, or queues for
 * verification, a private copy of a script module. The checker works on clones of the module and
 * assembly, so SetScriptCode and Validate leave the source module unchanged. Dispose releases the
 * copied assembly.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Ralvatix.ObjectModel.ScriptHandlers {
	/// <summary>
	/// Helper for the ShowScript action for tag descriptor scripted handlers.
	/// </summary>
	public class TagScriptHandlerShowScriptHelper : IShowScriptHelper {
		/// <summary>
		/// IShowScriptHelper.ShowScript implementation.
		/// </summary>
		/// <param name="client">See <see cref="IScriptModuleClient"/></param>
		/// <param name="addParam">string with TagScriptHandler name if needed else null</param>
		public void ShowScript(IScriptModuleClient client, object addParam) {
			ProjectItemBoundObject boundObj = client.OwnerObject as ProjectItemBoundObject;
			if(boundObj != null && boundObj.Owner != null) {
				using(ViewController viewController = ViewController.GetViewController(boundObj.Owner)) {
					// The owner's model item must be a TagDescriptorTypeTreeNode, or the cast
					// throws.
					TagDescriptorTypeTreeNode descTreeNode = (TagDescriptorTypeTreeNode)viewController.ModelItem;
					TagScriptHandlerCollection handlers = descTreeNode.StoredObject.TagScriptHandlers;
					TagScriptHandler handlerToEdit = null;
					string nameToEdit = addParam as string;
					// Nothing is opened unless a non-empty name is passed and the owner has at
					// least one handler.
					if(!string.IsNullOrEmpty(nameToEdit) && handlers != null && handlers.Count > 0) {
						foreach(TagScriptHandler handler in handlers) {
							// Only the last dot-separated part is compared, so "Tank1.Alarm"
							// matches the handler named "Alarm".
							string[] fullName = nameToEdit.Split('.');
							if(handler.Name == fullName[fullName.Length - 1]) {
								handlerToEdit = handler;
								break;
							}
						}
						IScriptShown viewControllerEditor = viewController as IScriptShown;
						if(viewControllerEditor != null && handlerToEdit != null) {
							viewControllerEditor.EditScript(handlerToEdit);
						}
						else {
							// The default verb runs when the controller cannot edit scripts or no
							// handler matched.
							viewController.DoVerb(viewController.DefaultVerb);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Server object responsible for checking compilation and validation for <see cref="TagScriptHandlerScriptModule"/>.
	/// </summary>
	internal sealed class ScriptChecker : IScriptChecker, IDisposable {
		/// <summary>
		/// Tag handler server class constructor.
		/// </summary>
		/// <param name="module">Script module to check.</param>
		public ScriptChecker(ScriptModule module) {
			Constraints.CheckNotNull(module, "module");
			// The module must be a TagScriptHandlerScriptModule; the checker keeps its own clone.
			m_module = (TagScriptHandlerScriptModule)module.Clone();
			if(module.ScriptAssembly == null)
				m_scriptAssembly = new TagScriptHandlerScriptAssembly();
			else
				m_scriptAssembly = (TagScriptHandlerScriptAssembly)module.ScriptAssembly.Clone();
			// The cloned assembly's modules are cleared, so it holds only the copy under check,
			// linked to the original's client.
			m_scriptAssembly.RemoveModules();
			m_module.Client = module.Client;
			m_scriptAssembly.AddModule(m_module);
		}
		#region IScriptChecker Members

		public ScriptError ScriptError {
			get {
				return m_scriptAssembly.ScriptError;
			}
		}

		public bool ShowErrorMessageBoxes {
			get {
				return m_showErrorMessageBoxes;
			}
			set {
				m_showErrorMessageBoxes = value;
			}
		}

		/// <summary>
		/// This compiles the whole copied assembly, which contains only the checked module.
		/// </summary>
		public bool Validate() {
			return m_scriptAssembly.Compile(m_showErrorMessageBoxes, true);
		}
		/// <summary>
		/// See <see cref="IScriptChecker.Validate(Guid)"/>
		/// </summary>
		public void Validate(Guid targetId) {
			// This queues the copy, not the source module, with the shared verify manager under
			// the given target id.
			ScriptVerifyManager.Instance.AddScriptModule(targetId, m_module);
		}

		public void SetScriptCode(string code) {
			m_module.UserCode = code;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// The checker owns its copied assembly, so disposing the checker disposes it.
		/// </summary>
		public void Dispose() {
			if(m_scriptAssembly != null)
				m_scriptAssembly.Dispose();
		}

		#endregion
		private readonly TagScriptHandlerScriptModule m_module;
		private readonly TagScriptHandlerScriptAssembly m_scriptAssembly;
		private bool m_showErrorMessageBoxes = true;
	}

}
