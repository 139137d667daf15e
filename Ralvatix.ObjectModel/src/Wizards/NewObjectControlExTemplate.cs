/*
 * Extends the new-object control with a bottom-docked quantity and name-template panel, so one or
 * many objects can be named. With the template box checked, the name box is disabled and shows the
 * template string. Check then generates names from the template and validates each one through
 * ItemCallback. Edits to the name, the template or the checkbox all raise Changed. _oldName holds
 * the typed name while template mode is on, so it can be put back when the mode is switched off.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.NameTemplates;
using System.Collections.Generic;
using System.Linq;

namespace Ralvatix.ObjectModel.Wizards
{
  public class NewObjectControlExTemplate : NewObjectControl
  {
    private QuantityAndNameTemplateControl _quantityAndNameTemplateControl;
    private string _oldName;
    private IContainer components;

    public NewObjectControlExTemplate()
    {
      InitializeComponent();

      // The panel is created before handlers are wired, so TemplateCheckerState and SetQuantityMax
      // see a non-null control.
      InitializeQuantityAndTemplate();

      _oldName = NewObjectName;

      SmartSelectionListView.SelectedIndexChanged += OnSmartSelectionListViewSelectedIndexChanged;
      NameTextBox.TextChanged += OnNameTextBoxTextChanged;
    }

    private void InitializeQuantityAndTemplate()
    {
      _quantityAndNameTemplateControl = new QuantityAndNameTemplateControl
      {
        Dock = DockStyle.Bottom
      };
      Controls.Add(_quantityAndNameTemplateControl);
      _quantityAndNameTemplateControl.TemplateChangeCheck += OnTemplateControlCheckChange;
      _quantityAndNameTemplateControl.TemplateChanged += OnTemplateControlChanged;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        NameTextBox.TextChanged -= OnNameTextBoxTextChanged;
        SmartSelectionListView.SelectedIndexChanged -= OnSmartSelectionListViewSelectedIndexChanged;
        FinalizeQuantityAndTemplate();
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// After this runs, _quantityAndNameTemplateControl is null, so TemplateCheckerState reads
    /// false and the quantity and template getters return 0 and null.
    /// </summary>
    private void FinalizeQuantityAndTemplate()
    {
      _quantityAndNameTemplateControl.TemplateChanged -= OnTemplateControlChanged;
      _quantityAndNameTemplateControl.TemplateChangeCheck -= OnTemplateControlCheckChange;
      Controls.Remove(_quantityAndNameTemplateControl);
      _quantityAndNameTemplateControl.Dispose();
      _quantityAndNameTemplateControl = null;
    }



    [Browsable(false)]
    public IAddNewItemDialogCallback ItemCallback { get; set; }

    [Browsable(false)]
    public WizardBase SelectedNewObjectWizard
    {
      get
      {
        // The selected node's Tag is cast directly, so a Tag that is not a WizardBase throws
        // InvalidCastException here.
        return SelectedNewObject == null ? null : (WizardBase)SelectedNewObject.Tag;
      }
    }

    public bool TemplateCheckerState
    {
      get
      {
        return _quantityAndNameTemplateControl != null && _quantityAndNameTemplateControl.CheckerState;
      }
    }

    public event EventHandler Changed;

    private void OnNameTextBoxTextChanged(object sender, EventArgs e)
    {
      NotifyChanged();
    }

    private void OnTemplateControlChanged(object sender, EventArgs e)
    {
      // Template edits made while the checkbox is off do not refresh the name or raise Changed.
      if (!TemplateCheckerState)
      {
        return;
      }
      UpdateControls();
      NotifyChanged();
    }

    /// <summary>
    /// Turning the checkbox on saves the current name. Turning it off restores that name only while
    /// IsIgnoreTextChanged is set, then clears the saved value.
    /// </summary>
    private void OnTemplateControlCheckChange(object sender, IsTemplateEventArgs e)
    {
      if (e.State)
      {
        _oldName = NewObjectName;
      }
      else
      {
        if (IsIgnoreTextChanged)
        {
          NewObjectName = _oldName;
        }
        _oldName = string.Empty;
      }
      UpdateControls();
      NotifyChanged();
    }

    private void OnSmartSelectionListViewSelectedIndexChanged(object sender, System.EventArgs e)
    {
      // An empty selection leaves the previous SelectedNewObject in place.
      if (SmartSelectionListView.SelectedItems.Count == 0)
      {
        return;
      }
      SelectedNewObject = (AbstractNodeInfo)SmartSelectionListView.SelectedItems[0].Tag;

      ITemplateSupportWizard templateSupportWizard = SelectedNewObject.Tag as ITemplateSupportWizard;
      // Only wizards implementing ITemplateSupportWizard adjust the quantity limit; for example, a
      // presentation wizard caps it at 100.
      if (templateSupportWizard != null)
      {
        SetQuantityMax(templateSupportWizard.MaxQuantity);
      }
    }

    private void SetQuantityMax(int maxValue)
    {
      if (_quantityAndNameTemplateControl != null)
      {
        _quantityAndNameTemplateControl.SetQuantityMax(maxValue);
      }
    }

    public int GetQuantityOfElements()
    {
      var result = TemplateCheckerState ? _quantityAndNameTemplateControl.GetQuantityOfElements() : 0;
      return result;
    }

    public Template GetNameTemplate()
    {
      var result = TemplateCheckerState ? _quantityAndNameTemplateControl.GetNameTemplate() : null;
      return result;
    }

    /// <summary>
    /// Fails with the same error text in every failure case: no wizard selected, an invalid single
    /// name, a missing template or quantity, a failed or empty generation, or any rejected
    /// generated name.
    /// </summary>
    public bool Check()
    {
      if (SelectedNewObjectWizard == null)
      {
        SetError(Strings.NameHasInvalidSymbolsOrPresent);
        return false;
      }

      var res = false;
      // Если не в режиме темплейта
      if (TemplateCheckerState == false)
      {
        res = ItemCallback.IsNameValid(NewObjectName);

      }
      else
      {
        var template = _quantityAndNameTemplateControl.GetNameTemplate();
        var quantityOfElements = _quantityAndNameTemplateControl.GetQuantityOfElements();
        if (string.IsNullOrEmpty(NewObjectName) || quantityOfElements == 0 || template == null)
        {
          SetError(Strings.NameHasInvalidSymbolsOrPresent);
          return false;
        }

        var ownersNames = new List<string>();

        // These names are the existing names the template must avoid. Without an ICollection, only
        // the selected object's default name is used.
        if (!(CollectionToProbeName is ICollection))
        {
          ownersNames.Add(SelectedNewObject.DefaultName);
        }
        else
        {
          for (var i = 0; i < ((ICollection)CollectionToProbeName).Count; i++)
          {
            ownersNames.Add(CollectionToProbeName.NameByIndex(i));
          }
        }

        var newItemsNames = new List<string>();
        try
        {
          // Any exception from Generate is reported as the invalid-name error instead of
          // propagating.
          newItemsNames.AddRange(template.Generate(quantityOfElements, ownersNames.ToArray()));
        }
        catch (Exception)
        {
          SetError(Strings.NameHasInvalidSymbolsOrPresent);
          return false;
        }

        if (newItemsNames.Count == 0)
        {
          SetError(Strings.NameHasInvalidSymbolsOrPresent);
          return false;
        }
        // Every generated name must pass; for example, if one of three names is rejected, the
        // result is false.
        res = newItemsNames.All(name => ItemCallback.IsNameValid(name));
      }
      SetError(res ? string.Empty : Strings.NameHasInvalidSymbolsOrPresent);
      return res;
    }

    /// <summary>
    /// Priority: template string in template mode, then the typed name while IsIgnoreTextChanged is
    /// set, then the default name made unique against CollectionToProbeName, and finally empty when
    /// nothing is selected.
    /// </summary>
    private string GetObjectName()
    {
      string name = NewObjectName;

      if (TemplateCheckerState)
      {
        var template = _quantityAndNameTemplateControl.GetNameTemplate();
        name = template != null ? template.TemplateString : string.Empty;
        return name;
      }

      if (IsIgnoreTextChanged)
      {
        return name;
      }

      if (SelectedNewObject != null)
        name = CollectionToProbeName == null
          ? SelectedNewObject.DefaultName
          : ArrayUtilities.CreateUniqueName(CollectionToProbeName, SelectedNewObject.DefaultName);
      else
      {
        name = string.Empty;
      }

      return name;
    }

    protected override void UpdateControls()
    {
      // Clearing the text box resets IsIgnoreTextChanged, so GetObjectName refills it with a
      // default name.
      if (NameTextBox.TextLength == 0)
      {
        IsIgnoreTextChanged = false;
      }

      EnabledName = !TemplateCheckerState;

      NewObjectDescription = SelectedNewObject != null ? SelectedNewObject.Description : string.Empty;
      NewObjectName = GetObjectName();
    }

    private void NotifyChanged()
    {
      // Copies the delegate first, so a handler removed between the null check and the call cannot
      // cause a null invocation.
      var changedEventHandler = Changed;
      if (changedEventHandler != null)
      {
        changedEventHandler(this, EventArgs.Empty);
      }
    }
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // NewObjectControlExTemplate
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "NewObjectControlExTemplate";
      this.Size = new System.Drawing.Size(523, 342);
      this.ResumeLayout(false);
    }
  }
}
