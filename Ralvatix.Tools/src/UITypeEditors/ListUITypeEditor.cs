/*
 * Serves as the base for dialog editors of lists whose items can be of several registered kinds.
 * Subclasses call AddType to register each kind with delegates for creating, pasting, naming and
 * renaming items. CreateControl passes the value, the read-only flag and the registered kinds to a
 * ListUITypeEditorControl, copies the list caption and edit-button flag onto it, and routes its
 * change event to OnValueChanged. GetValue reads the control's value, so it works only after
 * CreateControl has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UITypeEditors
{
    public abstract class ListUITypeEditor : FormUITypeEditor
    {
        #region Classes & Delegates

        public delegate object CreateDelegate(string name);
        public delegate string GetNameDelegate(object item);
        public delegate object PasteDelegate(object o);
        public delegate void SetNameDelegate(object item, string name);

        /// <summary>
        /// Describes one registered item kind. Each wrapper method treats a missing delegate as a
        /// no-op and then returns null or an empty string.
        /// </summary>
        public class ItemType
        {
            public readonly Type Type;
            public readonly string Name;
            private readonly CreateDelegate _createDelegate;
            private readonly PasteDelegate _pasteDelegate;
            private readonly GetNameDelegate _getNameDelegate;
            private readonly SetNameDelegate _setNameDelegate;

            public ItemType(Type type, string name, CreateDelegate createDelegate, PasteDelegate pasteDelegate,
                GetNameDelegate getNameDelegate, SetNameDelegate setNameDelegate)
            {
                Type = type;
                Name = name;
                _createDelegate = createDelegate;
                _pasteDelegate = pasteDelegate;
                _getNameDelegate = getNameDelegate;
                _setNameDelegate = setNameDelegate;
            }

            public object Create(string name)
            {
                return _createDelegate == null ? null : _createDelegate(name);
            }

            public object Paste(object o)
            {
                return _pasteDelegate == null ? null : _pasteDelegate(o);
            }

            public string GetName(object item)
            {
                // Returns an empty string when either the item or the delegate is null, so callers
                // can show the name without checking.
                return item == null ? string.Empty : _getNameDelegate == null ? string.Empty : _getNameDelegate(item);
            }

            public void SetName(object item, string name)
            {
                if (item == null)
                    return;
                // A null or empty name leaves the item's current name unchanged rather than
                // clearing it.
                if (string.IsNullOrEmpty(name))
                    return;
                if (_setNameDelegate == null)
                    return;
                _setNameDelegate(item, name);
            }
        }

        #endregion

        #region Fields

        private string _listCaption = string.Empty;
        /// <summary>
        /// AddType fills this list, and each control built by CreateControl receives it, so item
        /// kinds must be added before the control is created.
        /// </summary>
        private readonly List<ItemType> _itemTypes = new List<ItemType>();
        private ListUITypeEditorControl _control;
        private bool _isEditButtonsEnabled = true;

        #endregion

        #region Properties

        public bool IsEditButtonsEnabled
        {
            get { return _isEditButtonsEnabled; }
            set { _isEditButtonsEnabled = value; }
        }

        public ListUITypeEditorControl Control
        {
            get { return _control; }
        }

        protected virtual string ListCaption
        {
            get { return _listCaption; }
            set { _listCaption = value; }
        }

        #endregion

        #region Implementation

        protected override bool Init(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            base.Init(context, provider, value);
            // This assignment replaces any caption set before Init, so a different caption has to
            // be set after this call.
            FormCaption = Strings.ListUITypeEditorControl_FormCaption;
            return true;
        }

        protected override object GetValue()
        {
            return _control.Value;
        }

        protected override Control CreateControl(ITypeDescriptorContext context, IServiceProvider provider,
            object value)
        {
            _control = new ListUITypeEditorControl(value, ReadOnly, _itemTypes)
            {
                ListCaption = ListCaption
            };
            // CreateForm assigns the form only after this method returns, so the control must not
            // raise this event while it is being built.
            _control.ValueChangedEvent += OnValueChanged;
            // The flag is copied once here, so changing IsEditButtonsEnabled later has no effect
            // on a control that already exists.
            _control.IsEditButtonsEnabled = _isEditButtonsEnabled;
            return _control;
        }

        protected void AddType(Type type, string name, CreateDelegate createDelegate, PasteDelegate pasteDelegate,
            GetNameDelegate getNameDelegate, SetNameDelegate setNameDelegate)
        {
            _itemTypes.Add(new ItemType(type, name, createDelegate, pasteDelegate, getNameDelegate, setNameDelegate));
        }

        #endregion
    }
}
