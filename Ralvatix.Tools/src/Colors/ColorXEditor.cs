using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ralvatix.Tools.Colors
{
	///<summary>
	/// ColorXEditor
	///</summary>
	public class ColorXEditor : UITypeEditor
	{
		private IWindowsFormsEditorService wfes;
		private bool _isColorSelectionDone;
		private bool _wasVisible;
		private ColorXSelectionPopupDialog colorXSelectionPopupDialog;

		#region UITypeEditor overrides

        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">A service provider object through which editing services can be obtained.</param>
        /// <param name="value">The value to edit.</param>
		/// <inheritdoc />
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The editor instance can be reused, so per-edit state is reset here.
			_isColorSelectionDone = false;
			_wasVisible = false;

			// get edit service
			wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (wfes == null)
				return value;
				
			// Accepts a ColorX, a plain Color or anything else. Anything else starts from an empty
			// color.
			ColorX colorX = value as ColorX ?? (value is Color ? new ColorX((Color)value) : new ColorX());
				
			this.colorXSelectionPopupDialog = new ColorXSelectionPopupDialog(colorX)
				{
					TopLevel = false
				};
			colorXSelectionPopupDialog.SelectedChanged += dlgSelectPopup_SelectedChanged;
			colorXSelectionPopupDialog.VisibleChanged += dlgSelectPopup_VisibleChanged;
			wfes.DropDownControl(colorXSelectionPopupDialog);

			// DropDownControl can return before a choice is made; pumping messages here keeps the
			// property grid responsive until a callback sets the done flag.
			if (!colorXSelectionPopupDialog.IsModalDialogColorSelecting)
			{
				// loop until the color is selected
				while (this._isColorSelectionDone == false)
				{
					Thread.Sleep(10);
					Application.DoEvents();
				}
			}
				
			// When the result is not OK, the incoming color is returned unchanged. A ColorX property
			// gets a ColorX back, any other a Color.
			Color color = colorXSelectionPopupDialog.Result == DialogResult.OK ? colorXSelectionPopupDialog.ColorX.Color : colorX.Color;
			if (value is ColorX || context?.PropertyDescriptor?.PropertyType == typeof(ColorX))
				return colorXSelectionPopupDialog.Result == DialogResult.OK ? new ColorX(color) : value;
			return color;
		}

        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>A UITypeEditorEditStyle indicating the provided editing style.</returns>
		/// <inheritdoc />
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that can be used to gain additional context
        /// information.</param>
        /// <returns>
		/// Indicates whether or not this editor will handle the painting of a representation of the value.
        /// </returns>
		/// <inheritdoc />
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

        /// <inheritdoc />
		public override void PaintValue(PaintValueEventArgs e)
		{
			// Both branches delegate to the standard Color editor so the swatch looks the same for
			// Color and ColorX. A grid that paints with no context (Mono's) has the value's type stand for the property's.
			Type propertyType = e.Context != null ? e.Context.PropertyDescriptor.PropertyType : e.Value?.GetType();
			if (propertyType == typeof(Color))
			{
				UITypeEditor uiEditor = TypeDescriptor.GetEditor(typeof(Color), typeof(UITypeEditor)) as UITypeEditor;
				if (uiEditor != null)
				{
					uiEditor.PaintValue(e);
				}
			}

			if (propertyType == typeof(ColorX))
			{
				PaintValueEventArgs paintValueEventArgs = new PaintValueEventArgs(e.Context, ((ColorX)e.Value).Color, e.Graphics, e.Bounds);
				UITypeEditor uiEditor = TypeDescriptor.GetEditor(typeof(Color), typeof(UITypeEditor)) as UITypeEditor;
				if (uiEditor != null)
				{
					uiEditor.PaintValue(paintValueEventArgs);
				}
			}
		}

		#endregion UITypeEditor overrides

		#region dropdown callbacks

		private void dlgSelectPopup_SelectedChanged(object sender, EventArgs e)
		{
			this.colorXSelectionPopupDialog.SelectedChanged -= dlgSelectPopup_SelectedChanged;
			
			wfes.CloseDropDown();
			this._isColorSelectionDone = true;
		}

        private void dlgSelectPopup_VisibleChanged(object sender, EventArgs e)
        {
            // dlgSelectPopup.SelectedChanged will not be called after the color has been selected
            // so we detect the state to avoid a dead lock
            if (!(sender is ColorXSelectionPopupDialog s))
                return;

            if (s.Visible)
            {
                _wasVisible = true;
                return;
            }

            // Hiding counts as finished only after the popup was shown and while no selection is
            // still in progress; otherwise the wait loop in EditValue would never end.
            if (this._wasVisible && !this.colorXSelectionPopupDialog.IsColorSelecting && !this.colorXSelectionPopupDialog.IsModalDialogColorSelecting)
            {
                this.colorXSelectionPopupDialog.VisibleChanged -= this.dlgSelectPopup_VisibleChanged;
                this.wfes.CloseDropDown();
                this._isColorSelectionDone = true;
            }
        }

        #endregion dropdown callbacks
    }
}
