/*
 * Opens an editor window for a mnemoscheme presentation and decides what happens when that window
 * closes. DoEditVerb reuses the shell window already registered for the model item, or builds a
 * presentation control sized from the mnemoscheme, wraps it in a new window, initializes it and
 * opens the presentation, and then shows the window. EditScript sends script edits through the
 * default verb. OnClosing asks whether to save only when a project is loaded, is not an imitation
 * and is not disposing, the mnemoscheme is dirty, and the close is not forced.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.SCADA.Core.Mnemoschemes;
using W32 = System.Windows.Forms;
using Ralvatix.SCADA.Devenv.Resources;

namespace Ralvatix.SCADA.Devenv.ViewControllers
{
	internal class MnemoSchemePresentationViewControler : PresentationViewController, IScriptShown
	{
		#region Constructor

		public MnemoSchemePresentationViewControler() {}

		#endregion

		#region Properties

		public MnemoSchemePresentation MnemoSchemePresentation => (MnemoSchemePresentation) ModelItem;

		#endregion

		#region Methods

		protected override void DoEditVerb()
		{
			// The shell keeps one window per model item, so a second edit verb shows the existing
			// window instead of building another.
			IWnd window = Shell.Instance.GetWnd(ModelItem);
			if (window == null)
			{
				Size mnemoControlSize;

				if (MnemoSchemePresentation.Mnemoscheme != null)
				{
					// The casts truncate the fractional part, so a 1024.7 by 768.2 mnemoscheme
					// gives a 1024 by 768 control.
					mnemoControlSize = new Size(
						(int)MnemoSchemePresentation.Mnemoscheme.Width,
						(int)MnemoSchemePresentation.Mnemoscheme.Height);
				}
				else
				{
					// Size used when the presentation has no mnemoscheme.
					mnemoControlSize = new Size (800, 600);
				}

				MnemoschemePresentationControl mnemoschemeControl =
					new MnemoschemePresentationControl (mnemoControlSize);

				mnemoschemeControl.Dock = W32.DockStyle.Fill;
				window = CreateWindow(ModelItem, mnemoschemeControl, mnemoschemeControl);
				window.Icon = LR.GetIcon ("Presentation.ico").ToBitmap ();

				// Initialize takes the window, so it can only run after CreateWindow returns; the
				// presentation is opened once the control has been initialized.
				mnemoschemeControl.Initialize(window);
				mnemoschemeControl.OpenPresentation(MnemoSchemePresentation);
			}
			window.Show();
		}

		#endregion

		#region IScriptShown Members

		public void EditScript(object Object)
		{
			// The argument is ignored, and the call goes through the same verb path as an ordinary
			// edit.
			DoVerb(DefaultVerb);
		}

		#endregion

		#region Events Handlers

		protected override void OnClosing(Object sender, CancelEventArgs e)
		{
			Project project = Project.Instance;

			// The prompt appears only when every nested condition holds; in any other case the
			// close goes ahead without a question and without saving.
			if (project != null)
				if (!project.IsImitation)
					if (MnemoSchemePresentation.IsMnemoschemeDirty)
						if (!project.Disposing)
							if (!((IWnd) sender).IsForce)
							{
								W32.DialogResult dr =
									W32.MessageBox.Show (Strings.SaveMnemoSchemePresentation,
										Strings.Warning,
										W32.MessageBoxButtons.YesNoCancel,
										W32.MessageBoxIcon.Warning,
										W32.MessageBoxDefaultButton.Button1,
										UIUtilities.CreateMessageBoxOptions (this));

								try
								{
									// Yes saves and No drops the unsaved changes through
									// ResetAllReferences. Any other result, such as Cancel, sets
									// e.Cancel so the window stays open.
									if (dr == W32.DialogResult.Yes)
									{
										MnemoSchemePresentation.Save();
									}
									else if (dr == W32.DialogResult.No)
									{
										MnemoSchemePresentation.ResetAllReferences();
									}
									else
									{
										e.Cancel = true;
									}
								}
								catch (Exception exception)
								{
									// A failed save or reset is logged; after a failed save
									// the window stays open.
									Tools.Logging.Log.TraceError(
										ObjectModelLog.Trace, exception, null);
									// A failed reset after No still lets the window close.
									e.Cancel = dr == W32.DialogResult.Yes;
								}
							}
		}

		#endregion
	}
}
