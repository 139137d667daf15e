using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;

namespace Ralvatix.SCADA.Core.ViewControllers
{
	/// <summary>
	/// Missing from the first commit: the "add shared library item" dialog. It lists the project item
	/// files of the shared folder (%SharedProjectItems%) that the project does not hold yet and adds
	/// the chosen ones to the open project.
	/// </summary>
	internal sealed class PeekSharedLibraryForm : Form
	{
		private readonly ListBox m_list;
		private readonly Button m_okButton;

		public PeekSharedLibraryForm()
		{
			Text = Strings.AddSharedLibraryItem;
			Size = new Size(400, 320);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;

			m_list = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
			var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			var cancelButton = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
			m_okButton = new Button { Text = Strings.OK };
			m_okButton.Click += OnOk;
			panel.Controls.Add(cancelButton);
			panel.Controls.Add(m_okButton);
			Controls.Add(m_list);
			Controls.Add(panel);
			AcceptButton = m_okButton;
			CancelButton = cancelButton;

			FillList();
		}

		/// <summary>
		/// The shared folder, with the path macro resolved.
		/// </summary>
		internal static string SharedFolder
		{
			get
			{
				string folder;
				PathMacroses.Macroses.TryGetValue(Project.SharedProjectItemsPathMacros, out folder);
				return folder;
			}
		}

		private void FillList()
		{
			Project project = Project.Instance;
			string folder = SharedFolder;
			if (project == null || string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
				return;
			foreach (string file in Directory.GetFiles(folder))
			{
				bool isInProject = project.ProjectItems.Find(item => string.Equals(item.FileName, file, StringComparison.OrdinalIgnoreCase)) != null;
				if (!isInProject)
					m_list.Items.Add(Path.GetFileName(file));
			}
		}

		private void OnOk(object sender, EventArgs e)
		{
			Project project = Project.Instance;
			if (project != null)
			{
				foreach (string name in m_list.SelectedItems)
				{
					IProjectItem loadedItem = project.ProjectItems.Add(Path.Combine(SharedFolder, name));
					PromptHelpers.LoadProjectItemWarnings(loadedItem);
				}
			}
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
