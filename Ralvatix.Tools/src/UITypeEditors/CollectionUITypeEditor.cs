using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static Ralvatix.Tools.CollectionChangedMembers;

namespace Ralvatix.Tools.UITypeEditors
{
    /// <summary>
    /// Editor of a collection in a dialog: the items are listed, created from the registered item
    /// types, edited in a property grid and deleted after <see cref="OnElementDeleting"/> agrees.
    /// </summary>
    public abstract class CollectionUITypeEditor : FormUITypeEditor
    {
        #region Classes & Delegates

        public delegate object CreateDelegate(object collection);

        public class ItemType
        {
            public readonly Type Type;
            public readonly string Name;
            private readonly CreateDelegate _createDelegate;

            public ItemType(Type type, string name, CreateDelegate createDelegate)
            {
                Type = type;
                Name = name;
                _createDelegate = createDelegate;
            }

            public object Create(object collection)
            {
                return _createDelegate == null ? null : _createDelegate(collection);
            }
        }

        #endregion

        #region Fields

        private readonly List<ItemType> _itemTypes = new List<ItemType>();
        private CollectionUITypeEditorControl _control;

        #endregion

        #region Implementation

        protected override bool Init(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            base.Init(context, provider, value);
            _itemTypes.Clear();
            return true;
        }

        protected override object GetValue()
        {
            return _control.Value;
        }

        protected override Control CreateControl(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _control = new CollectionUITypeEditorControl(value, ReadOnly, _itemTypes);
            _control.ValueChangedEvent += OnValueChanged;
            _control.CollectionElementDeleting += (sender, e) => OnElementDeleting(e);
            return _control;
        }

        protected void AddType(Type type, string name, CreateDelegate createDelegate)
        {
            _itemTypes.Add(new ItemType(type, name, createDelegate));
        }

        /// <summary>
        /// Adds a button (or a separator) after the standard ones of the shown editor.
        /// </summary>
        protected void AddCustomButton(bool isSeparator, System.Drawing.Icon image, SimpleAction handler, string toolTipText)
        {
            if (_control != null)
                _control.AddCustomToolPushButton(isSeparator, image, handler, toolTipText);
        }

        /// <summary>
        /// Removes the buttons added by <see cref="AddCustomButton"/>.
        /// </summary>
        protected void RemoveCustomButtons()
        {
            if (_control != null)
                _control.RemoveCustomToolPushButtons();
        }

        /// <summary>
        /// Called before an item is deleted; setting Cancel keeps the item.
        /// </summary>
        protected virtual void OnElementDeleting(CollectionElementDeletingEventArgs e)
        {
        }

        /// <summary>
        /// Reloads the list from the collection and, when dirty, reports the change.
        /// </summary>
        public void Refresh(bool isReload, bool isDirty)
        {
            if (_control != null)
                _control.ReloadValue(isReload, isDirty);
        }

        #endregion
    }
}
