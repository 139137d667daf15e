/*
 * Holds the OptionsChanged delegate list and the flag behind IsReadOnly.
 */
using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	public partial class EmailOptionsSenderControl : System.Windows.Forms.UserControl
	{
		private EventHandler m_optionsChangedEventHandler;
		private bool _isReadOnly;
	}
}
