using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using static Ralvatix.Tools.CollectionChangedMembers;
using Ralvatix.Tools.UITypeEditors;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
    /// <summary>
    /// This editor for WebServiceCollections
    /// </summary>
    internal class WebServicesEditor : CollectionUITypeEditor
    {
        #region Private variables ...

        /// <summary>
        /// Form help topic
        /// </summary>
        private const string EditorHelpTopicId = "WebServiceEditor";

        /// <summary>
        /// Current web services manager
        /// </summary>
        private WebServicesManager m_manager;

        /// <summary>
        /// Collection changed flag
        /// </summary>
        private bool m_changeCollection;

        #endregion

        #region Inherited overrides ...

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the
        /// method.
        /// </summary>
        /// <param name="context">An <see cref="T:System.Windows.Forms.Control" /> that indicates the editor
        /// style that is used by the  method. </param>
        /// <param name="provider">An <see cref="T:System.IServiceProvider" /> that this editor can use to obtain
        /// services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this
        /// should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Checking arguments ...
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Save current host
            var propertyDesc = context.PropertyDescriptor as PropertyDescriptorWrapper;
            if (propertyDesc != null)
            {
                if (propertyDesc.Owner is CustomTypeDescriptorWrapper)
                {
                    // Same owner resolution as the endpoint editor, but the target is the web
                    // services manager that owns the collection.
                    m_manager = ObjectWrapperHelpers.GetUnwrappedObject(propertyDesc.Owner, typeof(WebServicesManager)) as WebServicesManager;
                }
                else
                {
                    m_manager = propertyDesc.Owner as WebServicesManager;
                }
            }
            else
            {
                m_manager = context.Instance as WebServicesManager;
            }

            // Can editing collection ?
            if (m_manager == null || m_manager.IsReadOnly)
            {
                return value;
            }

            // Copy value, begin undo transaction
            var currentValue = value;
            // All changes in one dialog session form a single undo transaction; it is committed
            // only when the dialog commits.
            object undoTsn = m_manager.UndoPolicy.BeginTransactionSequence(Strings.WebServiceCollectionEditing);
            m_changeCollection = false;

            try
            {
                // Show editing
                currentValue = base.EditValue(context, provider, value);
            }
            catch
            {
                // rolling changes
                if (m_manager.UndoPolicy.CanUndo())
                {
                    // Partial changes are rolled back before rethrowing, so a failed session
                    // leaves no open transaction.
                    m_manager.UndoPolicy.RollbackTransactionSequence(undoTsn);
                }
                throw;
            }

            // processing undo/redo
            if (m_manager.UndoPolicy.CanUndo())
            {
                if (m_changeCollection)
                {
                    m_manager.UndoPolicy.CommitTransactionSequence(undoTsn);
                }
                else
                {
                    m_manager.UndoPolicy.RollbackTransactionSequence(undoTsn);
                }
            }

            // execute notification
            var editorValue = currentValue as WebServiceCollection;
            if (editorValue != null)
            {
                editorValue.NotifyFromEditor(m_changeCollection);
            }

            return currentValue;
        }

        /// <summary>
        /// Initializes the visual settings for editor.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value/editor object.</param>
        /// <returns><b><c>true</c></b> if initialize completed successfully, otherwise - <b><c>false</c></b>.</returns>
        protected override bool Init(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            base.Init(context, provider, value);

            // adding available types
            this.AddType(typeof(WebService), Strings.WebServiceBaseName,
                delegate(object collection)
                 {
                     var webServiceCollection = (WebServiceCollection)collection;
                     return new WebService(webServiceCollection.Owner);
                 });

            // prepare form caption and icon
            this.FormCaption = Strings.WebServiceCollectionTuning;
            this.FormIcon = LR.GetIcon("RemoteComputerSmall.ico");

            // help
            this.HelpFileName = HelpUtilities.GetHelpFileName();
            this.HelpTopicId = EditorHelpTopicId;

            var collection = value as WebServiceCollection;
            if (collection != null)
            {
                // Subscribes so changes made by nested web service editors refresh this form; the
                // handler is removed on commit or rollback.
                collection.WebEditorChanged += OnWebEditorsChanged;
            }
            return true;
        }

        /// <summary>
        /// Called when [begin edit].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override object OnBeginEdit(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (!(value is WebServiceCollection))
            {
                throw new ArgumentException(Strings.ArgumentInvalidType, "value");
            }

            this.ReadOnly = m_manager.IsReadOnly;
            return value;
        }

        /// <summary>
        /// Called when [commit edit].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override object OnCommitEdit(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_changeCollection = true;
            var collection = value as WebServiceCollection;
            if (collection != null)
            {
                // Unsubscribed here so the collection does not keep this editor alive or refresh a
                // closed form.
                collection.WebEditorChanged -= OnWebEditorsChanged;
            }
            return base.OnCommitEdit(context, provider, value);
        }

        /// <summary>
        /// Called when [rollback edit].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override object OnRollbackEdit(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_changeCollection = false;
            var collection = value as WebServiceCollection;
            if (collection != null)
            {
                collection.WebEditorChanged -= OnWebEditorsChanged;
            }
            return base.OnRollbackEdit(context, provider, value);
        }

        /// <summary>
        /// Called when [element deleting].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnElementDeleting(CollectionElementDeletingEventArgs e)
        {
            // Button2 default means Enter keeps the service; the prompt text is the one shared
            // with endpoint deletion.
            if (MessageBox.Show(e.OwnerControl,
                     StringUtilities.FormatString(Strings.QuestionOnDeleteEndpoint, e.ElementName),
                     HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                     MessageBoxDefaultButton.Button2, UIUtilities.CreateMessageBoxOptions(this)) ==
                DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Webs the editor was changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="WebEditorChangedEventArgs"/> instance containing the event data.</param>
        public void OnWebEditorsChanged(object sender, WebEditorChangedEventArgs args)
        {
            // Only the data is refreshed, not the layout; the second flag passes on whether the
            // nested change was committed.
            Refresh(false, args.IsCommitChanges);
        }

        #endregion

    }
}
