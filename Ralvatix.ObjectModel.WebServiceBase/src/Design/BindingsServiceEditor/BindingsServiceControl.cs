/*
 * Two WinForms controls extend the generic bindings editors with a menu that creates bindings from
 * a shared set of common bindings. BindingsServiceControl adds a split button to the toolbar when
 * it is constructed. On load it fills the button's drop-down with one item per common binding, and
 * each item's click goes to the service controller with the binding Id kept in the item's Tag. On
 * dispose it unhooks and disposes those items before removing the button.
 * WebBindingsServiceControl wraps a BindingsServiceControl and a property-sheet tab control around
 * one controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIManager;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsServiceEditor
{
  /// <summary>
  /// Control that provides the user interface for editing service bindings.
  /// </summary>
  public class BindingsServiceControl : BindingsControl
  {
    /// <summary>
    /// Key under which the toolbar manager stores the split button; InitializeControls, UpdateUI,
    /// AddCommonBindings, RemoveCommonBindings and FinalizeControls all look the button up by it.
    /// </summary>
    private const String CreateCommonBtnId = "CreateCommonBtn";

    private readonly BindingDescriptorCollection m_CommonBindings;

    #region Construction

    /// <summary>
    /// Constructs the control.
    /// </summary>
    /// <param name="commonbindings">Collection of common bindings.</param>
    /// <param name="bindings">Collection that contains bindings.</param>
    /// <param name="controller">Instance that controls the collection.</param>
    public BindingsServiceControl(BindingDescriptorCollection commonbindings,
      BindingDescriptorCollection bindings, IServiceBindingCollectionController controller) :
      base(bindings, controller)
    {
      // Only the common bindings are checked here; the other two arguments are left to the base
      // constructor.
      Constraints.CheckNotNull(commonbindings,"commonbindings");

      m_CommonBindings = commonbindings;

      // The button is created with an empty menu; its items are added only in OnLoad.
      InitializeControls();
    }

    private void InitializeControls()
    {
      const int buttonsInd = 1;

      // The delegate sets up the new item by giving it a fresh, empty ContextMenuStrip as its
      // drop-down and showing it. UpdateUI later decides whether it is enabled.
      m_TSManager.AddSplitButton(buttonsInd, CreateCommonBtnId, null,
        LR.GetIcon("NewItemCommon.ico").ToBitmap(), Strings.AddNewItemFromConfiguration, null,
        delegate(ToolStripItem item)
          {
            ToolStripSplitButton splitBtn = (ToolStripSplitButton)item;
            ContextMenuStrip menu = new ContextMenuStrip() {Name = @"contextMenuStripCommon",
              RightToLeft=RightToLeft.No};
            splitBtn.DropDown = menu;

            item.Enabled = true;
            item.Visible = true;
          });
    }

    /// <summary>
    /// Releases unmanaged resources and optionally releases managed resources.
    /// </summary>
    /// <param name="disposing">Indicates if managed resources are being disposed.</param>
    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        // RemoveCommonBindings looks the button up in the toolbar manager, so it must run before
        // FinalizeControls removes that button.
        RemoveCommonBindings();
        FinalizeControls();
      }
      base.Dispose(disposing);
    }

    private void FinalizeControls()
    {
      if (m_TSManager == null)
      {
        return;
      }
      m_TSManager.RemoveItem(CreateCommonBtnId, delegate(ToolStripItem item)
      {
        ToolStripSplitButton splitBtn = (ToolStripSplitButton)item;
        ContextMenuStrip menu = (ContextMenuStrip)splitBtn.DropDown;
        // Disposed without detaching it: Mono's DropDown setter refuses null.
        menu.Dispose();
      });
    }

    #endregion Construction

    [Browsable(false)]
    private IServiceBindingCollectionController ServiceBindingController
    {
      get { return (IServiceBindingCollectionController) m_Controller; }
    }

    #region Event handling

    /// <summary>
    /// Event for handling load event for control.
    /// </summary>
    /// <param name="e">Instance containing event arguments.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The menu is filled before UpdateUI so that the common-bindings button's enabled state is
      // set with the items already in place.
      AddCommonBindings();

      UpdateUI();
    }

    private void ToolStripCreateCommonBtn_Click(Object sender, EventArgs e)
    {
      // The cast depends on AddCommonBindings having stored the binding's Guid in the Tag, and
      // RemoveCommonBindings clearing it only after the handler is unhooked.
      ServiceBindingController.CreateCommonBinding((Guid)((ToolStripItem)sender).Tag, -1);
    }

    #endregion Event handling

    #region Implementation of BindingsControl

    /// <summary>
    /// Updates UI state for control greither it is enabled or not.
    /// </summary>
    protected override void UpdateUI()
    {
      // ReSharper disable PossibleNullReferenceException
      Boolean State = m_Bindings != null;

      // The order of these ids must match the order of the Boolean arrays passed below.
      String[] names = { CreateBtnId, CreateCommonBtnId, RemoveBtnId, Separator1Id, UpBtnId, DownBtnId };
      if (m_ActiveNode == null)
      {
        // With no node selected, only the two create buttons can be enabled: create when a
        // bindings collection exists, and create-from-common when there is at least one common
        // binding.
        m_TSManager.ToolStripItemSetEnabled(names, new[] { m_Bindings != null, m_CommonBindings.Count>0, false, false, false, false });
        return;
      }

      // Counts only top-level nodes. Up is enabled when Index > 0 and down when Index < Count - 1,
      // so with Count 3 and Index 2, up is on and down is off.
      Int32 Count = TreeViewBindings.GetNodeCount(false);
      Int32 Index = m_ActiveNode.Index;

      m_TSManager.ToolStripItemSetEnabled(names, new[] { m_Bindings != null,
        m_CommonBindings.Count > 0,
        true, State, State && (Index > 0), State && (Index < Count - 1) });
      Activate();
      // ReSharper restore PossibleNullReferenceException
    }

    #endregion Implementation of BindingsControl

    private void AddCommonBindings()
    {
      // ToDictionary throws if two descriptors share an Id, and the INamed cast throws for a
      // descriptor that does not implement it.
      IDictionary<Guid, String> Bindings = m_CommonBindings.ToDictionary(i => i.Id, i => ((INamed)i)
        .Name);

      // With no common bindings, the menu stays empty and no default item is set.
      if (Bindings.Count == 0)
      {
        return;
      }

      ToolStripSplitButton btn = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateCommonBtnId);
      ContextMenuStrip menu = (ContextMenuStrip)btn.DropDown;

      foreach (KeyValuePair<Guid,String> pair in Bindings)
      {
        ToolStripMenuItem item = new ToolStripMenuItem(pair.Value){Tag = pair.Key};
        menu.Items.Add(item);
        item.Click += ToolStripCreateCommonBtn_Click;
      }

      // The first entry becomes the split button's default item, which is the one used when the
      // main part of the button is clicked.
      btn.DefaultItem = btn.DropDownItems[0];
    }

    private void RemoveCommonBindings()
    {
      ToolStripSplitButton btn = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateCommonBtnId);
      ContextMenuStrip menu = (ContextMenuStrip)btn.DropDown;
      
      if (menu.Items.Count==0)
      {
        return;
      }

      // The default item is cleared first so the button does not keep pointing at an item that is
      // disposed below.
      btn.DefaultItem = null;
      // The items are gathered into a list, the menu is cleared, and only then are they disposed.
      // Disposing an item while looping over menu.Items could change that collection during the
      // loop.
      List<ToolStripMenuItem> Items = new List<ToolStripMenuItem>();

      foreach (ToolStripMenuItem item in menu.Items)
      {
        item.Click -= ToolStripCreateCommonBtn_Click;
        item.Tag = null;
        Items.Add(item);
      }
      menu.Items.Clear();

      foreach (ToolStripMenuItem item in Items)
      {
        item.Dispose();
      }
      Items.Clear();
    }
  }

  /// <summary>
  /// Control that provides the user interface for editing bindings.
  /// </summary>
  public class WebBindingsServiceControl : WebBindingsControl
  {
    private readonly BindingDescriptorCollection m_CommonBindings;

    /// <summary>
    /// Constructs the control.
    /// </summary>
    /// <param name="commonbindings">Collection of common bindings.</param>
    /// <param name="bindings">Collection that contains bindings.</param>
    /// <param name="controller">Object that controls bindins collection.</param>
    public WebBindingsServiceControl(BindingDescriptorCollection commonbindings, BindingDescriptorCollection bindings, 
      IWebBindingsServiceSheetController controller) :
      base(controller)
    {
      Constraints.CheckNotNull(commonbindings, "commonbindings");
      Constraints.CheckNotNull(bindings, "bindings");

      m_CommonBindings = commonbindings;
      // The base constructor takes only the controller, so the bindings are stored here, before
      // CreateControls reads them.
      m_Bindings = bindings;
      CreateControls();
      InitializeControls();
    }

    private void CreateControls()
    {
      // Both child controls get the same controller instance, so the binding list and the property
      // tabs act on shared state.
      m_BindingsControl = new BindingsServiceControl(m_CommonBindings, m_Bindings, WebBindingServiceController) { Dock = DockStyle.Fill };
      m_TabPropertySheetControl = new Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.ObjectPropertySheetTabControl(WebBindingServiceController) { Dock = DockStyle.Fill };
    }

    [Browsable(false)]
    private IWebBindingsServiceSheetController WebBindingServiceController
    {
      get { return (IWebBindingsServiceSheetController) m_Controller; }
    }

    /// <summary>
    /// Returns control to use for displaying properties.
    /// </summary>
    [Browsable(false)]
    public override Control SheetControl
    {
      // Returns the whole composite control rather than only the tab control, so whatever hosts
      // the sheet shows the bindings list as well.
      get { return this; }
    }
  }
}
