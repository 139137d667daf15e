namespace Ralvatix.Tools.UITypeEditors
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing.Design;

    /// <summary>
    /// Modal (or pop-up) type-editor base
    /// </summary>
    public abstract class ModalUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Create the form for editing the value
        /// </summary>
        /// <param name="context"></param><param name="provider"></param><param name="value"></param>
        /// <returns></returns>
        protected abstract Form CreateForm(ITypeDescriptorContext context, IServiceProvider provider,
            object value);

        /// <summary>
        /// Get the edited value from the form
        /// </summary>
        protected abstract object GetValue();

        #region Props ------------------------------

        /// <summary>
        /// Holds the mode the base keeps; Init resets it to true on every edit, so a value set
        /// before EditValue does not carry over.
        /// </summary>
        bool _readOnly;

        /// <summary>
        /// Readonly mode
        /// </summary>
        protected virtual bool ReadOnly
        {
            get => _readOnly;
            set => _readOnly = value;
        }

        #endregion

        /// <summary>
        /// Get UI-type/edit style
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style makes the property grid show an ellipsis button that invokes EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edit the value
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // When Init returns false no form is created and the incoming value is returned
            // unchanged.
            if (!Init(context, provider, value)) return value;

            // save value for restoring in case of cancel
            _originalValue = value;

            // let the value in place to be edited
            _cloneValue = OnBeginEdit(context, provider, _originalValue);

            // 1: create form
            using(var form = CreateForm(context, provider, _cloneValue))
            {
                // Runs after the form is created but before it is shown, so overrides can adjust
                // the constructed form's state.
                OnBeforeShowForm(context, provider);

                // 2: show the form
                DialogResult result = form.ShowDialog();

                // Runs while the form is not yet disposed, so an override can still read from it.
                OnAfterShowForm(context, provider);

                // 3: get edited value or rollback
                return result == DialogResult.OK
                           ? OnCommitEdit(context, provider, GetValue())
                           : OnRollbackEdit(context, provider, GetValue());                
            }
        }

        #region Initialisation & Uninitialisation --

        /// <summary>
        /// Initilaise the form
        /// </summary>
        protected virtual bool Init(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // default as read-only
            ReadOnly = true; 

            // Returning false makes EditValue skip the dialog and hand back the value untouched.
            return true;
        }

        /// <summary>
        /// Form pre-creation
        /// </summary>
        /// <param name="context"></param><param name="provider"></param>
        protected virtual void OnBeforeShowForm(ITypeDescriptorContext context, IServiceProvider provider)
        {}

        /// <summary>
        /// Form pre-disposition
        /// </summary>
        /// <param name="context"></param><param name="provider"></param>
        protected virtual void OnAfterShowForm(ITypeDescriptorContext context, IServiceProvider provider)
        {}

        #endregion

        #region Editing --------------------------------

        // original and edited value
        object _originalValue, _cloneValue;

        /// <summary>
        /// Primes the in-place value for editing
        /// </summary>
        protected virtual object OnBeginEdit(ITypeDescriptorContext context, IServiceProvider provider, 
            object value)
        {
            // default behaviour to get clone value (if any)
            var cloneValue = value as ICloneable;
            // A value that does not implement ICloneable is edited in place.
            return cloneValue?.Clone() ?? value;
        }

        /// <summary>
        /// Called when user ended editing and the value was commited
        /// </summary>
        protected virtual object OnCommitEdit(ITypeDescriptorContext context, IServiceProvider provider, 
            object value)
        {
            // Whatever GetValue returned after an OK result becomes the property's new value.
            return value;            
        }

        /// <summary>
        /// Called when the user ended editing and the value was rolled back (cancelled)
        /// </summary>
        protected virtual object OnRollbackEdit(ITypeDescriptorContext context, IServiceProvider provider, 
            object value)
        {
            // The value read back from the form is ignored on cancel; the reference saved before
            // editing is returned instead.
            return _originalValue;
        }

        #endregion // Type-Editing
    }
}
