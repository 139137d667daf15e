/*
 * Static helpers that show modal message boxes owned by the shell's main frame and titled with the
 * host's name. The no-control-service warning is suppressed after its first display until
 * OnShellOnCommandComplete resets the shared flag.
 */
namespace OBRETIX.SecurityModule
{
	using System;

	using Ralvatix.InterfaceProvider;
	using Ralvatix.Tools.HostFramework;
	using System.Windows.Forms;

    using Ralvatix.Tools;

	internal class LocalEnvironment
	{
		/// <summary>
		/// Set once the no-control-service warning has been shown, so repeat calls return silently.
		/// </summary>
		private static bool _isNoControlServiceMessage = false;

		public static string ApplicationName
		{
			get { return HostConfiguration.Instance.Name; }
		}

		public static void ShowError(string s)
		{
			MessageBox.Show(
				Shell.Instance.MainFrame,
				s,
				ApplicationName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		}//end ShowError

		public static void ShowWarning(string s)
		{
			MessageBox.Show(
				Shell.Instance.MainFrame,
				s,
				ApplicationName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);
		}//end ShowWarning

    #region NoControlServiceMessage

		public static void NoControlServiceMessage()
		{
			NoControlServiceMessage(false);
		}//end NoControlServiceMessage

		public static void NoControlServiceMessage(bool forceShowMessage)
		{
			// A forced call shows the warning even when the flag is set.
			if (_isNoControlServiceMessage && !forceShowMessage)
				return;

			// Literal backslash-n sequences in the resource text become Windows line breaks.
			MessageBox.Show(
				Shell.Instance.MainFrame,
				Properties.Resources.NoControlService.Replace("\\n", "\r\n"),
				ApplicationName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);

            _isNoControlServiceMessage = true;
        }// end NoControlServiceMessage
    
    #endregion

        /// <summary>
        /// Clearing the flag lets the next warning call show its dialog again.
        /// </summary>
        public static void OnShellOnCommandComplete()
		{
			_isNoControlServiceMessage = false;
		}// end OnShellOnCommandComplete
	}
}
