using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.Reporting.Designer.Toolbox;

namespace Ralvatix.ObjectModel.Reports
{
	/// <summary>
	/// Tool window holding the report items toolbox that every report editor shares.
	/// </summary>
	public class ToolsView
	{
		/// <summary>
		/// Shows the window; closing it only hides it, so the toolbox is kept.
		/// </summary>
		public void Show()
		{
			m_toolBox.Dock = System.Windows.Forms.DockStyle.Fill;

			WindowInfo windowInfo = new WindowInfo()
										{
											Control = m_toolBox,
											Cookie = Instance,
											CloseAction = CloseAction.HideOnly,
											DoNotDisposeControl = true,
											DockState = DockState.DockLeft,
											WindowType = WindowType.Float,
											Icon = Resources.LR.GetIcon("ReportItems.ico").ToBitmap(),
											Text = Strings.ReportToolBox
										};

			m_window = Shell.Instance.CreateWnd(windowInfo);
			m_window.Show();
		}

		/// <summary>
		/// Gets the toolbox.
		/// </summary>
		public Toolbox ToolBox
		{
			get { return m_toolBox; }
		}

		//Singleton instance
		public static readonly ToolsView Instance = new ToolsView();

		//Window
		private IWnd m_window;

		//The toolbox
		private readonly Toolbox m_toolBox = new Toolbox();
	}
}
