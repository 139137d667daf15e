/*
 * Implements IUIService for the report designer by throwing NotImplementedException from every
 * method and from the Styles getter. Any designer code that obtains this service and calls it
 * therefore receives that exception, not a dialog, message box, error display, owner window or
 * style table. No member keeps state, so instances are interchangeable.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;



namespace Ralvatix.Reporting.Designer.Designer
{
	/// <summary>
	/// Implementation of the UIService.
	/// </summary>
	class ReportUIService: IUIService
	{
		#region IUIService Members

		public bool CanShowComponentEditor(object component)
		{
			throw new NotImplementedException();
		}

		public IWin32Window GetDialogOwnerWindow()
		{
			throw new NotImplementedException();
		}

		public void SetUIDirty()
		{
			throw new NotImplementedException();
		}

		public bool ShowComponentEditor(object component, IWin32Window parent)
		{
			throw new NotImplementedException();
		}

		public DialogResult ShowDialog(Form form)
		{
			throw new NotImplementedException();
		}

		public void ShowError(string message)
		{
			throw new NotImplementedException();
		}

		public void ShowError(Exception ex)
		{
			throw new NotImplementedException();
		}

		public void ShowError(Exception ex, string message)
		{
			throw new NotImplementedException();
		}

		public void ShowMessage(string message)
		{
			throw new NotImplementedException();
		}

		public void ShowMessage(string message, string caption)
		{
			throw new NotImplementedException();
		}

		public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
		{
			throw new NotImplementedException();
		}

		public bool ShowToolWindow(Guid toolWindow)
		{
			throw new NotImplementedException();
		}

		public IDictionary Styles
		{
			get { throw new NotImplementedException(); }
		}

		#endregion
	}
}
