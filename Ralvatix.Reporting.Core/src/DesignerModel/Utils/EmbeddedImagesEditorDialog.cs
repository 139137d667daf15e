/*
 * A dialog, built entirely in code, for the embedded images of a report. The list box mirrors
 * image names from the collection. Add reads a chosen file into a new descriptor under a unique
 * name, Remove deletes the selected image from both collection and list, and selecting an image
 * shows its preview. Every change is made directly on the given collection, so closing with Cancel
 * does not undo it; the caller reads Images and SelectedImageName afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Edits the embedded images of a report template: adds images from files, removes them and
	/// picks one. Works on the collection it is given; Images returns it.
	/// </summary>
	public class EmbeddedImagesEditorDialog : Form
	{
		private readonly EmbeddedImagesCollection m_images;
		private readonly ListBox m_imagesList = new ListBox { Dock = DockStyle.Fill };
		private readonly PictureBox m_preview = new PictureBox { Dock = DockStyle.Right, Width = 160, SizeMode = PictureBoxSizeMode.Zoom };

		public EmbeddedImagesEditorDialog(EmbeddedImagesCollection images)
		{
			// A null argument gives a new empty collection, so Images never returns null.
			m_images = images ?? new EmbeddedImagesCollection();
			Text = Strings.EmbeddedImages;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(420, 260);

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			var ok = new Button { Text = Strings.OK, DialogResult = DialogResult.OK };
			var cancel = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
			var remove = new Button { Text = Strings.Remove };
			var add = new Button { Text = Strings.Add };
			add.Click += OnAddClick;
			remove.Click += OnRemoveClick;
			// With right-to-left flow the first control added sits rightmost, giving Add, Remove,
			// OK, Cancel from left to right.
			buttons.Controls.AddRange(new Control[] { cancel, ok, remove, add });
			AcceptButton = ok;
			CancelButton = cancel;

			m_imagesList.SelectedIndexChanged += OnSelectedImageChanged;
			// The Fill list is added first so that the bottom button panel and the right-hand
			// preview claim their space before the list fills what remains.
			Controls.Add(m_imagesList);
			Controls.Add(m_preview);
			Controls.Add(buttons);
			foreach (EmbeddedImageDescriptor image in m_images)
			{
				m_imagesList.Items.Add(image.Name);
			}
		}

		public EmbeddedImagesCollection Images
		{
			get { return m_images; }
		}

		/// <summary>
		/// The name of the selected image; empty when none is selected.
		/// </summary>
		public string SelectedImageName
		{
			get { return m_imagesList.SelectedItem as string ?? string.Empty; }
		}

		private void OnAddClick(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Filter = "Images|*.bmp;*.jpg;*.jpeg;*.gif;*.png" })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				string name = Path.GetFileNameWithoutExtension(dialog.FileName);
				// Example: if "logo" already exists, "logo2", then "logo3" and so on are tried
				// until the name indexer returns null.
				for (int i = 2; m_images[name] != null; i++)
				{
					name = Path.GetFileNameWithoutExtension(dialog.FileName) + i;
				}
				m_images.Add(new EmbeddedImageDescriptor
				{
					Name = name,
					FullPath = dialog.FileName,
					MIMEType = GetMimeType(dialog.FileName),
					ImageData = new ImageData(File.ReadAllBytes(dialog.FileName))
				});
				// Items.Add returns the new index; selecting it raises SelectedIndexChanged, which
				// shows the preview.
				m_imagesList.SelectedIndex = m_imagesList.Items.Add(name);
			}
		}

		private void OnRemoveClick(object sender, EventArgs e)
		{
			int index = m_imagesList.SelectedIndex;
			if (index >= 0)
			{
				// The list item's text is the image name, so it finds the descriptor; the
				// collection entry is removed before the list entry.
				m_images.Remove(m_images[(string)m_imagesList.Items[index]]);
				m_imagesList.Items.RemoveAt(index);
			}
		}

		private void OnSelectedImageChanged(object sender, EventArgs e)
		{
			EmbeddedImageDescriptor image = m_images[SelectedImageName];
			// A name with no matching image clears the preview instead of keeping the previous
			// picture.
			m_preview.Image = image == null ? null : image.GetImage();
		}

		private static string GetMimeType(string fileName)
		{
			// The extension is compared case-insensitively, so ".PNG" gives image/png; any
			// extension other than bmp, gif and png, including .jpg and .jpeg, gives image/jpeg.
			switch (Path.GetExtension(fileName).ToLowerInvariant())
			{
				case ".bmp":
					return "image/bmp";
				case ".gif":
					return "image/gif";
				case ".png":
					return "image/png";
				default:
					return "image/jpeg";
			}
		}
	}
}
