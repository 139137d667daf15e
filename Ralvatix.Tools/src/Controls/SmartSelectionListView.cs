using System.Windows.Forms;

namespace Ralvatix.Tools.Controls
{
    /// <summary>
    /// List view that keeps its selected item when the user clicks an empty area of the list.
    /// </summary>
    public class SmartSelectionListView : ListView
    {
        private ListViewItem m_lastSelected;

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            if (SelectedItems.Count > 0)
                m_lastSelected = SelectedItems[0];
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (SelectedItems.Count == 0 && m_lastSelected != null && m_lastSelected.ListView == this)
                m_lastSelected.Selected = true;
        }
    }
}
