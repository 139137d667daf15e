using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using static Ralvatix.Tools.CollectionChangedMembers;
using Ralvatix.Tools.UITypeEditors;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
    /// <summary>
    /// This editor for WebServiceEndpointCollections
    /// </summary>
    internal class WebEndpointsEditor : CollectionUITypeEditor
    {
        #region Private variables ...

        /// <summary>
        /// Form help topic
        /// </summary>
        private const string EditorHelpTopicId = "WebServiceEndpointsEditor";

        /// <summary>
        /// Collection changed flag
        /// </summary>
        private bool m_changeCollection;

        /// <summary>
        /// Current web service
        /// </summary>
        private WebService m_service;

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
            // The editor may be reached through a wrapped property descriptor, a custom type
            // descriptor wrapper or the instance itself; each path must end at the owning web
            // service, which supplies the undo policy and read-only state.
            if (propertyDesc != null)
            {
                if (propertyDesc.Owner is CustomTypeDescriptorWrapper)
                {
                    m_service = ObjectWrapperHelpers.GetUnwrappedObject(propertyDesc.Owner, typeof(WebService)) as WebService;
                }
                else
                {
                    m_service = propertyDesc.Owner as WebService;
                }
            }
            else
            {
                m_service = context.Instance as WebService;
            }

            // Can editing collection ?
            if (m_service == null || m_service.IsReadOnly)
            {
                // Without an owning service or when it is read-only, the value is returned
                // unchanged and no undo transaction is opened.
                return value;
            }

            // Copy value, begin undo transaction
            var currentValue = value;
            // All edits made in the dialog are grouped into one undo transaction, so a single undo
            // reverts the whole session.
            object undoTsn = m_service.UndoPolicy.BeginTransactionSequence(
                        StringUtilities.FormatString(Strings.WebEndpointsCollectionEditing, m_service.Name));
            // Reset before showing the form; only OnCommitEdit sets it, so a cancelled or closed
            // dialog counts as no change.
            m_changeCollection = false;

            try
            {
                // Show editing
                currentValue = base.EditValue(context, provider, value);
            }
            catch
            {
                // rolling changes
                if (m_service.UndoPolicy.CanUndo())
                {
                    // On failure, partial changes are rolled back before the exception is passed
                    // on, so the transaction never stays open.
                    m_service.UndoPolicy.RollbackTransactionSequence(undoTsn);
                }
                throw;
            }

            // processing undo/redo
            if (m_service.UndoPolicy.CanUndo())
            {
                // A committed edit keeps the transaction as one undo step; otherwise it is rolled
                // back so an unchanged session leaves no empty undo entry.
                if (m_changeCollection)
                {
                    m_service.UndoPolicy.CommitTransactionSequence(undoTsn);
                }
                else
                {
                    m_service.UndoPolicy.RollbackTransactionSequence(undoTsn);
                }
            }

            // execute notification
            var editorValue = currentValue as WebServiceEndpointCollection;
            if (editorValue != null)
            {
                // The collection is told whether the session changed it, after the undo
                // transaction has been closed.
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
            // Init reads m_service for the caption, so it relies on EditValue having resolved the
            // service first.
            base.Init(context, provider, value);

            // adding available types
            this.AddType(typeof(WebServiceEndpoint), Strings.EndpointBaseName,
                 delegate(object collection)
                 {
                     var endpointCollection = (WebServiceEndpointCollection)collection;
                     // New endpoints are created for the collection's owner, so added items belong
                     // to the same service as the collection.
                     return new WebServiceEndpoint(endpointCollection.Owner);
                 });

            // prepare form caption and icon
            this.FormCaption = StringUtilities.FormatString(Strings.WebEndpointsCollectionTuning, m_service.Name);
            this.FormIcon = LR.GetIcon("RemoteComputerSmall.ico");

            // help
            this.HelpFileName = HelpUtilities.GetHelpFileName();
            this.HelpTopicId = EditorHelpTopicId;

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
            if (!(value is WebServiceEndpointCollection))
            {
                throw new ArgumentException(Strings.ArgumentInvalidType, "value");
            }

            // Read-only state is taken from the service again at the start of each edit.
            this.ReadOnly = m_service.IsReadOnly;
            return value;
        }

        /// <summary>
        /// Called before editors form showing.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        protected override void OnBeforeShowForm(ITypeDescriptorContext context, IServiceProvider provider)
        {
            base.OnBeforeShowForm(context, provider);
            
            // Added before the search button; the arguments without icon or handler appear to act
            // as a separator.
            AddCustomButton(true, null, null, string.Empty);
            AddCustomButton(false, LR.GetIcon("FindObject.ico"), Find_ButtonClick, Strings.QueryEndpointsList);
        }

        /// <summary>
        /// Called after editors form showing.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        protected override void OnAfterShowForm(ITypeDescriptorContext context, IServiceProvider provider)
        {
            // Custom buttons are removed after each showing so they are not added twice when the
            // editor is reused.
            RemoveCustomButtons();
            base.OnAfterShowForm(context, provider);
        }

        /// <summary>
        /// Called when [element deleting].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnElementDeleting(CollectionElementDeletingEventArgs e)
        {
            // Button2 is the default, so pressing Enter keeps the endpoint; only an explicit No
            // cancels the deletion.
            if (MessageBox.Show(e.OwnerControl,
                           StringUtilities.FormatString(Strings.QuestionOnDeleteEndpoint, e.ElementName),
                           HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                           MessageBoxDefaultButton.Button2, UIUtilities.CreateMessageBoxOptions(this)) ==
                DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region Private methods ...

        /// <summary>
        /// Called when [button click].
        /// </summary>
        private void Find_ButtonClick()
        {
            if (m_service == null)
            {
                return;
            }

            // Show web service endpoints find form
            using (var frm = new WebEndpointAutoSearchForm(m_service))
            {
                frm.Icon = LR.GetIcon("0017.ico");
                frm.ShowInTaskbar = false;
                // The search form is shown modal to the editor form, so the collection cannot
                // change while it is open.
                DialogResult modalResult = frm.ShowDialog(FormControl);
                if (modalResult == DialogResult.OK)
                {
                    // Get editor value
                    var endpCollection = GetValue() as WebServiceEndpointCollection;
                    if (endpCollection == null)
                    {
                        return;
                    }

                    // Сount of endpoints to be added does not null
                    if (frm.ResultList.Count > 0)
                    {
                        modalResult = MessageBox.Show(Strings.QuestionEndpointsBuilder,
                                     HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                     MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                    }
                    else
                    {
                        modalResult = DialogResult.No;
                    }

                    // Continue processing controller rebuild confirmation wanted
                    if (modalResult != DialogResult.Yes)
                    {
                        return;
                    }

                    // Clear endpoints
                    endpCollection.Clear();

                    // An index of -1 is passed to add the whole result list in one call.
                    endpCollection.InsertRangeItems(-1, frm.ResultList);
                    // The script is updated together with the endpoints so the generated proxy
                    // code matches the new endpoint list.
                    UpdateScriptModule(frm.ResultProxyCode, frm.ResultProxyImports);

                    // Update visual
                    Refresh(true, true);
                }
            }
        }

        /// <summary>
        /// Merges the generated imports into the service script and replaces the user local code
        /// with the proxy code, then refreshes an open script editor so it shows the new text.
        /// </summary>
        private void UpdateScriptModule(string webLocalCode, List<string> webImports)
        {
            // Обновляем код в скрипте
            if (m_service == null)
            {
                return;
            }

            m_service.ScriptModule.AddImports(webImports.ToArray());
            m_service.ScriptModule.LocalCodeUser = webLocalCode;

            // Only a window that is already open is refreshed; no new editor window is created
            // here.
            var wnd = Shell.Instance.GetWnd(m_service);
            if (wnd != null)
            {
                var scriptEditor = wnd.Editor as WebServiceScriptTextEditorView;
                if (scriptEditor != null)
                {
                    scriptEditor.RefreshControl();
                }
            }
        }

        #endregion

        #region Support API ...

        /// <summary>
        /// Called when commit.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override object OnCommitEdit(ITypeDescriptorContext context, IServiceProvider provider,
                                               object value)
        {
            // The only place that marks the session as changed, which EditValue uses to commit or
            // roll back the undo transaction.
            m_changeCollection = true;
            return base.OnCommitEdit(context, provider, value);
        }

        /// <summary>
        /// Called when Rollback.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override object OnRollbackEdit(ITypeDescriptorContext context, IServiceProvider provider,
                                                 object value)
        {
            m_changeCollection = false;
            return base.OnRollbackEdit(context, provider, value);
        }

        #endregion
    }
}
