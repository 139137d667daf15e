/*
 * Fills a caller's form in place: row i of a two-column table holds labels[i] and fields[i], and a
 * bottom strip holds the buttons. The form becomes a fixed, centred dialog where Enter and Esc
 * press OK and Cancel.
 */
namespace OBRETIX.SecurityModule.WinClinet
{
    using System.Windows.Forms;

    /// <summary>Lays out the user and group dialogs: one labelled row per field, then OK and Cancel.</summary>
    internal static class DialogLayout
    {
        public static void Build(Form form, string caption, string[] labels, Control[] fields)
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            table.AutoSize = true;
            for (int i = 0; i < fields.Length; i++)
            {
                // labels needs at least as many items as fields; a null label leaves that row's
                // left cell empty.
                if (labels[i] != null)
                    table.Controls.Add(new Label { Text = labels[i], AutoSize = true }, 0, i);
                fields[i].Width = 220;
                table.Controls.Add(fields[i], 1, i);
            }

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            // With right-to-left flow the first control added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            form.Text = caption;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            // Height grows by 30 per row over a base of 40: three fields give 360 by 130.
            form.ClientSize = new System.Drawing.Size(360, 40 + 30 * fields.Length);
            form.Controls.Add(table);
            form.Controls.Add(buttons);
        }
    }
}
