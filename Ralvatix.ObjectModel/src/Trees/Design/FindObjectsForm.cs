/*
 * Searches for objects of chosen types under a start object, filters them by a wildcard name and
 * lists the results. One constructor takes an IFindHelper, and the search types come either from
 * the type combo or from the helper. The other takes an extender, which supplies the helper and
 * may add its own control to the second split panel. Find calls StartFindObjects, which runs
 * OnFindWork_DoWork on the BackgroundWorker; OnFindWork_RunWorkerCompleted then fills the list and
 * the count. Changing the selection and closing the form both make the extender apply its pending
 * changes, and a double-click opens the chosen object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Trees.Design
{
    /// <summary>
    /// Represent form for finding objects.
    /// </summary>
    public partial class FindObjectsForm : Form
    {
        /// <summary>
        /// Help topic shown by HelpUtilities.ShowTopic when there is no extender or the extender
        /// does not report HelpSupport.
        /// </summary>
        private const string HelpTopicID = "FindObjects";

        /// <summary>
        /// Result of the last run that neither failed nor was cancelled. It is null until then and
        /// is never reset, so after a cancelled or failed run the status label still shows the
        /// earlier count.
        /// </summary>
        private List<object> _findObjects;
        /// <summary>
        /// When true, the types are read from the combo at each search. Otherwise the list captured
        /// in _findTypes is used; the extender constructor always sets false.
        /// </summary>
        private readonly bool _isSelectTypes;
        /// <summary>
        /// Stays null when the helper has no types, and StartFindObjects then returns without
        /// searching.
        /// </summary>
        private readonly List<FindTypeInfo> _findTypes;
        /// <summary>
        /// Can be null in the extender constructor if CreateFindHelper returns null. FindObjects
        /// then returns null and the search yields an empty list.
        /// </summary>
        private readonly IFindHelper _findHelper;
        /// <summary>
        /// Set only by the extender constructor. The split panel, help and closing handlers test it
        /// for null before use.
        /// </summary>
        private readonly IFindObjectsFormExtender _extender;

        /// <summary>
        /// Occurs when find the objects.
        /// </summary>
        public event EventHandler<SelectFindEventArgs> SelectFindObject;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">If true, releases the managed resources; otherwise, only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when the read-only start-object box gets focus, so that no text caret blinks in
        /// it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);

        /// <summary>
        /// Initializes a new instance of the <see cref="FindObjectsForm"/> class.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="icon">Icon.</param>
        /// <param name="isSelectTypes">If <see langword="true"/>, data for find have to select in special combobox; otherwise, otherwise <see langword="false"/>.</param>
        /// <param name="helper">Interface provide data for find.</param>
        public FindObjectsForm(string title, Icon icon, bool isSelectTypes, IFindHelper helper)
        {
            Constraints.ParameterNotNull(helper, "helper");

            InitializeComponent();
            if (!string.IsNullOrEmpty(title))
            {
                Text = title;
            }
            if (icon != null)
            {
                Icon = icon;
            }
            _findHelper = helper;
            _isSelectTypes = isSelectTypes;
            // With fixed types the combo and its label are hidden. The helper's list is kept only
            // when it has at least one entry.
            if (!_isSelectTypes)
            {
                _findTypeCombo.Visible = false;
                _typeLabel.Visible = false;
                if (helper.FindTypes != null && helper.FindTypes.Count > 0)
                {
                    _findTypes = helper.FindTypes;
                }
            }
            else if (helper.FindTypes != null && helper.FindTypes.Count > 0)
            {
                // The combo gets the types here and hands the user's choice back through
                // GetFindTypes when a search starts.
                _findTypeCombo.SetFindTypes(helper.FindTypes);
            }
            // With no start object given, the search starts from Project.Instance, which is
            // written back into the helper.
            if (_findHelper.StartObject == null)
            {
                _findHelper.StartObject = Project.Instance;
            }
            // Only INamed start objects show a name. Setting Text raises
            // ObjectNameTextBox_TextChanged, which enables Find.
            INamed startObject = _findHelper.StartObject as INamed;
            if (startObject != null)
            {
                _objectNameTextBox.Text = startObject.FullName;
            }
            // The status shows zero until the first search completes.
            _objectsFoundLabel.Text = string.Format(Strings.ObjectsFound, 0);
            _objectNameTextBox.GotFocus += (a, c) =>
                                           {
                                               HideCaret(_objectNameTextBox.Handle);
                                           };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FindObjectsForm"/> class.
        /// </summary>
        /// <param name="extender">The interface from extending form.</param>
        public FindObjectsForm(IFindObjectsFormExtender extender)
        {
            Constraints.ParameterNotNull(extender, "extender");

            InitializeComponent();
            _extender = extender;
            if (extender.Icon != null)
            {
                Icon = extender.Icon;
            }
            if (!string.IsNullOrEmpty(extender.Title))
            {
                Text = extender.Title;
            }
            // When the helper is null, the type list and the start object are never set up, so
            // Find does nothing.
            _findHelper = extender.CreateFindHelper();
            if (_findHelper != null)
            {
                _findTypeCombo.Visible = false;
                _typeLabel.Visible = false;
                if (_findHelper.FindTypes != null && _findHelper.FindTypes.Count > 0)
                {
                    _findTypes = _findHelper.FindTypes;
                }
                if (_findHelper.StartObject == null)
                {
                    _findHelper.StartObject = Project.Instance;
                }
                INamed startObject = _findHelper.StartObject as INamed;
                if (startObject != null)
                {
                    _objectNameTextBox.Text = startObject.FullName;
                }
            }

            // The extender's control is placed in the second panel, which the designer collapses,
            // and the panel is shown only when a control exists. The other handlers treat
            // Controls[0] as this control.
            Control extenderControl = extender.CreateExtenderControl();
            if (extenderControl != null)
            {
                _splitContainer.Panel2.Controls.Add(extenderControl);
                _splitContainer.Panel2Collapsed = false;
            }
            _isSelectTypes = false;
            _objectsFoundLabel.Text = string.Format(Strings.ObjectsFound, 0);
            _objectNameTextBox.GotFocus += (a, c) =>
                                           {
                                               HideCaret(_objectNameTextBox.Handle);
                                           };
        }

        /// <summary>
        /// The IsBusy check keeps RunWorkerAsync from being called while a run is going, which
        /// BackgroundWorker rejects with an InvalidOperationException. The type list travels to
        /// DoWork as the worker argument.
        /// </summary>
        private void StartFindObjects()
        {
            if (_findWork.IsBusy)
            {
                return;
            }
            List<FindTypeInfo> findTypes = _isSelectTypes ? _findTypeCombo.GetFindTypes() : _findTypes;
            if (findTypes == null)
                return;
            _findWork.RunWorkerAsync(findTypes);
 
        }

        /// <summary>
        /// Keeps the objects whose Name matches the wildcard pattern in the name box, casting each
        /// one to INamed. Null input gives an empty list, not null.
        /// </summary>
        private List<object> FilterByNameAndMask(IEnumerable<object> objects)
        {
            List<object> mergeListWithNameMask = new List<object>();
            using (new AutoWaitCursor())
            {
                if (objects != null)
                {
                    mergeListWithNameMask.AddRange(objects.Where(t => RegexUtilities.IsMatchWildCard(_nameTextBox.Text, ((INamed)t).Name, RegexOptions.None)));
                }
            }
            return mergeListWithNameMask;
        }

        /// <summary>
        /// Returns null without a helper; DoWork turns that into an empty result.
        /// </summary>
        private List<object> FindObjects(IList<Type> types)
        {
            if(_findHelper == null)
                return null;
            return _findHelper.FindObjects(types);
        }
        
        /// <summary>
        /// Acts on the first selected item only. A script pseudo-object is opened through the
        /// helper registered for its client's type, falling back to the helper for the client's
        /// Context type. Any other object runs its view controller's default verb and is then
        /// selected in the editor tree.
        /// </summary>
        private void FindObjectsList_DoubleClick(object sender, EventArgs e)
        {
            ListView listView = (ListView)sender;
            ListView.SelectedIndexCollection indices = listView.SelectedIndices;
            if (indices.Count > 0)
            {
                object obj = listView.Items[indices[0]].Tag;
                if (obj != null)
                {
                    if (obj is ScriptPseudoObject)
                    {
                        var scriptPseudoObject = obj as ScriptPseudoObject;
                        var scriptModule = scriptPseudoObject.ScriptModule;
                        if (scriptModule != null && scriptModule.Client != null)
                        {
                            var helper = ScriptClientRegistrator.GetHelper(scriptModule.Client.GetType());
                            if (helper != null)
                            {
                                helper.ShowScript(scriptModule.Client, scriptPseudoObject.ScriptName.FullName);
                            }
                            else
                            {
                                helper = ScriptClientRegistrator.GetHelper(scriptModule.Client.Context.GetType());
                                if (helper != null)
                                {
                                    helper.ShowScript(scriptModule.Client, scriptPseudoObject.ScriptName.FullName);
                                }
                            }
                        }
                    }
                    else
                    {
                        using (ViewController controller = ViewController.GetViewController(obj))
                        {
                            if (controller != null)
                            {
                                controller.DoVerb(controller.DefaultVerb);
                            }
                        }
                        SelectFindObjectInTree(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Pending edits in the extender control are applied first, so they land on the objects
        /// that were selected before. Then the Tags of all selected rows are passed to it.
        /// </summary>
        private void OnFindObjectsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(_extender == null || _splitContainer.Panel2.Controls.Count == 0)
                return;

            if(_extender.IsDirty)
            {
                _extender.ApplyChanges(_splitContainer.Panel2.Controls[0]);
            }

            IEnumerable<object> selObjects = _findObjectsList.SelectedItems.OfType<ListViewItem>().Select(item => item.Tag);
            _extender.SelectObjects(_splitContainer.Panel2.Controls[0], selObjects);
        }

        private static void SelectFindObjectInTree(object selObject)
        {
            SelectObjectInEditorHelper.SelectObject(selObject);
        }

        /// <summary>
        /// Ignored while a search runs, so the start object cannot change in the middle of a
        /// search. The picker allows one item of the four listed types. That item becomes the
        /// helper's start object, and the text change re-checks the Find button.
        /// </summary>
        private void BrowseObjectBtn_Click(object sender, EventArgs e)
        {
            if (_findWork.IsBusy)
            {
                return;
            }
            using (PeekProjectElementForm peekForm = new PeekProjectElementForm())
            {
                peekForm.IsMultySelect = false;
                peekForm.Text = Strings.FindSelectObject;
                peekForm.CurrentPeekStyle = PeekStyle.PeekBoth;
                peekForm.SetTypesToSelect(new Type[]{typeof (Project), typeof (LocalProjectItem), typeof (TaggedObjectLibraryTreeNode), typeof (TaggedObject)});
                if (peekForm.ShowDialog() == DialogResult.OK)
                {
                    object selected = peekForm.SelectedItem;
                    if (_findHelper != null)
                    {
                        _findHelper.StartObject = selected;
                    }
                    string text = ((INamed)selected).FullName;
                    _objectNameTextBox.Text = string.IsNullOrEmpty(text) ? string.Empty : text;
                }
            }
        }

        /// <summary>
        /// isStartObjectSelected is true when the text is empty or only whitespace. In that case
        /// the error icon is shown and Find is disabled; otherwise the error is cleared and Find is
        /// enabled.
        /// </summary>
        private void ObjectNameTextBox_TextChanged(object sender, EventArgs e)
        {
            bool isStartObjectSelected = String.IsNullOrEmpty(_objectNameTextBox.Text.Trim());
            _errorProvider.SetError(_objectNameTextBox, isStartObjectSelected ? Strings.FindObjectsNotStartObject : string.Empty);
            _findBtn.Enabled = !isStartObjectSelected;
        }

        private void OnFindBtn_Click(object sender, EventArgs e)
        {
            StartFindObjects();
        }

        private void OnFindObjectsForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            if(_extender == null || !_extender.HelpSupport)
            {
                HelpUtilities.ShowTopic(this, HelpTopicID);
            }
            else
            {
                _extender.ShowHelp(this);
            }
        }

        /// <summary>
        /// An exception from applying the extender's changes is logged rather than thrown, so the
        /// form still closes.
        /// </summary>
        private void OnFindObjectsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (_extender != null && _extender.IsDirty)
                {
                    _extender.ApplyChanges(_splitContainer.Panel2.Controls[0]);
                }
            }
            catch (Exception exception)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
        }

        /// <summary>
        /// Runs on the worker thread. With no types the run is marked cancelled and Result is left
        /// unset. Example: the helper returns 10 objects and the name box holds "Val*" with 3 names
        /// matching, so Result has 3 items. With an empty name box all 10 are kept, and a null from
        /// the helper gives an empty list.
        /// </summary>
        private void OnFindWork_DoWork(object sender, DoWorkEventArgs e)
        {
            List<FindTypeInfo> findTypes = (List<FindTypeInfo>)e.Argument;
            List<Type> types = findTypes.Select(fti => fti.Type).ToList();
            if (types.Count > 0)
            {
                List<object> findObjects = FindObjects(types);
                List<object> mergeListWithNameMask = null;
                if (!string.IsNullOrEmpty(_nameTextBox.Text))
                {
                    mergeListWithNameMask = FilterByNameAndMask(findObjects);
                }
                e.Result = mergeListWithNameMask ?? findObjects ?? new List<object>(0);
            }
            else
            {
                e.Cancel = true;
                _findWork.CancelAsync();
            }
        }

		/// <summary>
		/// Runs on the UI thread. Rows are added only for INamed results, but the count uses every
		/// result: 5 results with 4 INamed give 4 rows and a label of 5. The type column shows a
		/// DisplayName the type declares itself, otherwise the full type name.
		/// </summary>
		private void OnFindWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                _findObjectsList.BeginUpdate();
                _findObjectsList.Items.Clear();
                // BackgroundWorker throws when Result is read on a cancelled or failed run, so the
                // result is read only when the run neither failed nor was cancelled. A failed run is
                // logged, and a cancelled run (no types) just leaves the list cleared.
                if (e.Error != null)
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, e.Error);
                }
                else if (!e.Cancelled)
                {
                    _findObjects = (List<object>)e.Result;
                    if (_findObjects.Count > 0)
                    {
                        foreach (INamed iNamed in _findObjects.OfType<INamed>())
                        {
                            object[] attrs = iNamed.GetType().GetCustomAttributes(typeof(DisplayNameAttribute), false);
                            // The display name is used only when the type itself declares exactly
                            // one, as in the type list. Otherwise the full runtime type name is shown.
                            string typeName = attrs.Length == 1 ? ((DisplayNameAttribute)attrs[0]).DisplayName : iNamed.GetType().ToString();
                            ListViewItem item = new ListViewItem(new[] { iNamed.Name, typeName, iNamed.FullName }) { Tag = iNamed, ToolTipText = iNamed.FullName };
                            _findObjectsList.Items.Add(item);
                        }
                    }
                    else
                    {
                        // An empty result shows a message box in place of rows.
                        MessageBox.Show(Strings.FindObjectsNotFoundObjects, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                    }
                }
            }
            finally
            {
                _findObjectsList.EndUpdate();
            }

            _objectsFoundLabel.Text = string.Format(Strings.ObjectsFound, (_findObjects == null) ? 0 : _findObjects.Count);

            // The list was rebuilt, so the extender's selection is cleared by passing null.
            if(_extender != null && _splitContainer.Panel2.Controls.Count > 0)
            {
                _extender.SelectObjects(_splitContainer.Panel2.Controls[0], null);
            }

        }
    }
}
