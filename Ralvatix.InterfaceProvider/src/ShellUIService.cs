/*
 * Serves as the designer-host UI service. Most members do nothing: no component editors or tool
 * windows, ShowDialog returns Cancel without showing the form, and Styles is null. ShowError with
 * an exception only logs. Plain messages and errors go to a modal MessageDialog, and the button
 * overload uses a MessageBox owned by the main frame.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.InterfaceProvider.Resources;

namespace Ralvatix.InterfaceProvider {
	public class ShellUIService : IUIService {

		#region IUIService Members
		public bool CanShowComponentEditor(object component) {
			return false;
		}

		public IWin32Window GetDialogOwnerWindow() {
			return Shell.Instance.MainFrame;
		}

		public void SetUIDirty() {
		}

		public bool ShowComponentEditor(object component, IWin32Window parent) {
			return false;
		}

		public DialogResult ShowDialog(Form form) {
			return DialogResult.Cancel;
		}

		public void ShowError(Exception ex, string message) {
			// The message and original exception are wrapped so both reach the log, at Verbose
			// level and without any UI.
			Log.TraceException(Log.System, TraceEventType.Verbose, new Exception(
				message, ex), null);
		}

		public void ShowError(Exception ex) {
			ShowError(ex, Ralvatix.InterfaceProvider.Resources.Strings.InvalidOperation);
		}

		public void ShowError(string message) {
			using (MessageDialog MessageDialog = new MessageDialog(message)) {
				MessageDialog.ShowDialog();
			} //using
		}

		public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons) {

			// Returns the user's button choice. The options come from the main frame so the box
			// follows its display settings.
			return MessageBox.Show(
				message, caption, buttons, MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button1,
				UIUtilities.CreateMessageBoxOptions(Shell.Instance.MainFrame));
		}

		public void ShowMessage(string message, string caption) {
			using (MessageDialog MessageDialog = new MessageDialog(message)) {
				MessageDialog.ShowDialog();
			} //using
		}

		public void ShowMessage(string message) {
			using (MessageDialog MessageDialog = new MessageDialog(message)) {
				MessageDialog.ShowDialog();
			} //using
		}

		public bool ShowToolWindow(Guid toolWindow) {
			return false;
		}

		public IDictionary Styles {
			get {
				return null;
			}
		}
		#endregion
	}
}
