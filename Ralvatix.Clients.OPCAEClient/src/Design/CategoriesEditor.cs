using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Clients.OPCAEClient.AEAPI;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.Clients.OPCAEClient.Design
{
	/// <summary>
	/// Check list of the event categories of an OPC AE server; the checked ones go into a
	/// subscription filter.
	/// </summary>
	public class CategoriesEditor : UserControl
	{
		private readonly CheckedListBox m_categoriesList;
		private bool m_isFilling;

		public CategoriesEditor()
		{
			m_categoriesList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
			m_categoriesList.ItemCheck += OnItemCheck;
			Controls.Add(m_categoriesList);
		}

		/// <summary>
		/// Raised with the category id and its new checked state when the user checks a category.
		/// </summary>
		public event Action<int, bool> CategoryChecked;

		public void ShowCategories(OPCAEServer server)
		{
			m_isFilling = true;
			try
			{
				m_categoriesList.Items.Clear();
				if (server == null)
					return;
				foreach (EventCategory category in server.QueryEventCategories(EventType.All))
					m_categoriesList.Items.Add(category);
			}
			finally
			{
				m_isFilling = false;
			}
		}

		public void SetSelectedCategories(int[] categories)
		{
			var selected = new HashSet<int>(categories ?? new int[0]);
			m_isFilling = true;
			try
			{
				for (int i = 0; i < m_categoriesList.Items.Count; i++)
					m_categoriesList.SetItemChecked(i, selected.Contains(((EventCategory)m_categoriesList.Items[i]).ID));
			}
			finally
			{
				m_isFilling = false;
			}
		}

		public int[] GetSelectedCategories()
		{
			var result = new List<int>();
			foreach (EventCategory category in m_categoriesList.CheckedItems)
				result.Add(category.ID);
			return result.ToArray();
		}

		private void OnItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (m_isFilling || CategoryChecked == null)
				return;
			CategoryChecked(((EventCategory)m_categoriesList.Items[e.Index]).ID, e.NewValue == CheckState.Checked);
		}
	}
}
