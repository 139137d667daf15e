/*
 * Edits a tag's name, code and attribute list in a dialog. The constructor copies the tag's
 * attributes into a working list, which backs a virtual-mode grid: CellValueNeeded reads from it
 * and CellValuePushed writes edits back to it. Adding or deleting an attribute updates both the
 * list and the tag at once. The name and code are written to the tag only when OK passes its
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT.Design
{
	public partial class TagEditForm : Form
	{
		private readonly KeeperTag m_tag;
		private readonly IWTStorageEditor m_storageEditor;
		/// <summary>
		/// Working list behind the grid: grid row N shows m_attributes[N].
		/// </summary>
		private readonly List<KeeperTagAttribute> m_attributes;
		private readonly int m_keeperID;
		
		public TagEditForm(int keeperID, KeeperTag tag, IWTStorageEditor editor)
		{
			Constraints.CheckNotNull(tag, "tag");
			Constraints.CheckNotNull(editor, "editor");
			
			InitializeComponent();
			m_tag = tag;
			m_storageEditor = editor;

			m_attributes = new List<KeeperTagAttribute>(m_tag.Attributes);
			m_keeperID = keeperID;
		}

		public KeeperTag EditTag
		{
			get { return m_tag; }
		}

		private bool IsNameExists(string name)
		{
			// Exact, case-sensitive comparison against the working list only.
			return m_attributes.Exists(t => t.Name.Equals(name));
		}
		
		private void bOK_Click(object sender, EventArgs e)
		{
			if (String.IsNullOrEmpty(tbName.Text))
			{
				MessageBox.Show(this, Resources.TagNameEmpty, Resources.ErrorText,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				
				tbName.Focus();
				return;
			}
			
			if (String.IsNullOrEmpty(tbCode.Text))
			{
				MessageBox.Show(this, Resources.TagCodeEmpty, Resources.ErrorText,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				
				tbCode.Focus();
				return;
			}

			//Имя Тега уникально в рамках хранителя, проверяем его существование
			if (!m_tag.Name.Equals(tbName.Text) && m_storageEditor.TagNameExists(m_keeperID, tbName.Text))
			{
				MessageBox.Show(this, Resources.TagNameExists, Resources.ErrorText,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);

				tbName.Focus();
				return;
			}

			// Reached only after the empty checks and the keeper-wide uniqueness check pass.
			m_tag.Name = tbName.Text;
			m_tag.Code = tbCode.Text;

			DialogResult = DialogResult.OK;
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void TagEditForm_Load(object sender, EventArgs e)
		{
			// The form's resource title is used as a format string, with {0} filled by the current
			// tag name.
			Text = String.Format(Text, m_tag.Name);
			tbName.Text = m_tag.Name;
			tbCode.Text = m_tag.Code;

			// In virtual mode, setting RowCount makes the grid ask for each cell through
			// CellValueNeeded.
			dgvAttributes.RowCount = m_attributes.Count;
		}

		private void dgvAttributes_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			switch (e.ColumnIndex)
			{
				// Indexes follow the designer column order: cName, cType, cTrend.
				case 0:
					e.Value = m_attributes[e.RowIndex].Name;
					break;
				
				case 1:
					// The enum name must match one of the combo items for the cell to display it.
					e.Value = m_attributes[e.RowIndex].Type.ToString();
					break;
				
				case 2:
					e.Value = m_attributes[e.RowIndex].IsTrend;
					break;
			}
		}

		private void dgvAttributes_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
		{
			switch (e.ColumnIndex)
			{
				case 0:
					// A null or empty name is ignored and the old name stays.
					if (e.Value == null) return;

					String newName = e.Value.ToString();
					if (newName.Length == 0) return;

					Boolean exists = false;
					// Only a clash with another row counts, so renaming row 2 to row 0's name
					// leaves row 2 unchanged, with no message.
					for (int i = 0; i < m_attributes.Count; i++)
					{
						if (m_attributes[i].Name.Equals(newName) && i != e.RowIndex)
						{ 
							exists = true;
							break;
						}
					}
					
					if (!exists)
						m_attributes[e.RowIndex].Name = e.Value.ToString();
					
					break;
				
				case 1:
					m_attributes[e.RowIndex].Type = (KeeperValueType)Enum.Parse(typeof(KeeperValueType), e.Value.ToString());

					break;
				
				case 2:
					m_attributes[e.RowIndex].IsTrend = Convert.ToBoolean(e.Value);
					break;
			}
		}

		private void tsbDeleteAttribute_Click(object sender, EventArgs e)
		{
			if (dgvAttributes.SelectedRows.Count == 0) return;

			// Removal is by name, so it depends on names being unique in the list.
			Dictionary<int, String> selected = StorageEditControl.GetSelectedRow(dgvAttributes);

			// Zeroing the rows first keeps the grid from asking for rows that are about to
			// disappear.
			dgvAttributes.RowCount = 0;
			
			foreach (KeyValuePair<int, String> item in selected)
			{
				m_tag.RemoveAttribute(item.Value);
				m_attributes.RemoveAll(attribute => attribute.Name.Equals(item.Value));
			}
			dgvAttributes.RowCount = m_attributes.Count;
		}

		private void tsbAddAttribute_Click(object sender, EventArgs e)
		{
			KeeperTagAttribute attr = new KeeperTagAttribute();

			String name = Resources.NewAttributeName;
			int i = 0;
			// Picks the first free name: the base name, then "base 1", "base 2", and so on.
			while (IsNameExists(name))
			{
				i++;
				name = String.Format("{0} {1}", Resources.NewAttributeName, i);
			}

			attr.Name = name;
			attr.IsTrend = false;
			attr.Type = KeeperValueType.Int;
			attr.ID = -1;
			
			m_attributes.Add(attr);
			m_tag.AddAttribute(attr);

			dgvAttributes.RowCount = m_attributes.Count;
		}
	}
}
