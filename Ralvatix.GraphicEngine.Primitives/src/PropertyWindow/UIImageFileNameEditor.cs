/*
 * Gives a property a modal file-open dialog for picking an image file. On cancel it returns the
 * current value, with null turned into an empty string.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools;

namespace Ralvatix.GraphicEngine.Primitives.PropertyWindow
{
  /// <summary>
  /// Implements UI type editor for 'Image file name' property.
  /// </summary>
  public class UIImageFileNameEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      var fileName = value as string;
      // A non-string, null or empty value starts the dialog in the expanded %ImageLibrary% folder.
      // For "C:\img\a.png" it starts in "C:\img" with "a.png" preselected.
      var initialDirectory = string.IsNullOrEmpty(fileName) ? PathMacroses.ProcessPathMacroses("%ImageLibrary%") : Path.GetDirectoryName(fileName);
      using (var dialog = new OpenFileDialog())
      {
        dialog.InitialDirectory = initialDirectory;
        dialog.Multiselect = false;
        dialog.Title = Strings.FileOpenDialogTitle;
        if (!string.IsNullOrEmpty(fileName))
        {
          dialog.FileName = Path.GetFileName(fileName);
        }

        if (dialog.ShowDialog() == DialogResult.OK)
        {
          return dialog.FileName;
        }
      }

      // The dialog was cancelled, so the earlier value stands.
      return fileName ?? string.Empty;
    }
  }
}
