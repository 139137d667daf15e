/*
 * Group action offered for dragged objects: it supplies an icon, a tooltip and toolbar items, and
 * DoAction runs it on a list of objects.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using TD.SandBar;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.BindingTemplates
{
  public interface IDragDropGroupAction
  {
    Icon Icon { get; }
    string ToolTip { get; }
    ToolbarItemBase[] GetToolbarItems();
    void DoAction( IList objects );
  }
}
