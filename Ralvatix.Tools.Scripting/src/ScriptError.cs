/*
 * Collects ErrorInfo entries in the order they are added and turns them into a numbered text list.
 * It can also show a warning box when the host has UI enabled. GetErrors returns an array copy, so
 * changing that array leaves the stored list untouched; the ErrorInfo objects themselves are
 * shared.
 */
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting
{
	#region ScriptError

	public class ScriptError
	{
		
		#region Fields
		
		/// <summary>
		/// The 100 is only the starting capacity; the list grows past it.
		/// </summary>
		private readonly List<ErrorInfo> _errInfos = new List<ErrorInfo>(100);

		#endregion

		#region Properties

		public int ErrorCount => _errInfos.Count;

        #endregion

        #region Methods
		
		public ErrorInfo[] GetErrors()
		{
            return _errInfos.ToArray();
		}

		public void AddErrorInfo(ErrorInfo info)
		{
			Constraints.CheckNotNull(info, "info");
			_errInfos.Add(info);
		}

		public void Clear()
		{
			_errInfos.Clear();
		}

		/// <summary>
		/// An empty list yields an empty string. Two entries with LDescription "A" and "B" yield
		/// "1. A\n\n2. B\n\n".
		/// </summary>
		public string GenerateErrorMessage()
		{
			var sb = new System.Text.StringBuilder();
			var count = 1;

			foreach (var info in _errInfos)
			{
				sb.Append(count + ". ");
				sb.Append(info.LDescription + "\n");
				sb.Append("\n");
				++count;
			}

			return sb.ToString();
		}


        /// <summary>
        /// Shows message box about verification errors. 
        /// </summary>
        internal void ShowErrorMessageBox()
        {
            var currentHostConfig = HostConfiguration.Instance;
            //If UI is not enabled for current host then skip showing any messages.
            if (!currentHostConfig.IsUIEnabled)
                {
                    return;
                }

            // The box shows a fixed resource text rather than the collected error descriptions.
            MessageBox.Show(Strings.CompileErrorStartVerify, currentHostConfig.Name,
                MessageBoxButtons.OK, MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button1,
                UIUtilities.CreateMessageBoxOptions(this));
        }

		#endregion
	}

	#endregion
}
