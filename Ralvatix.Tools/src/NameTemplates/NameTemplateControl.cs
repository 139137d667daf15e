/*
 * Edits a set of naming templates. The combo box lists the stored templates, and choosing one
 * deep-clones it into _selectedTemplate. That working copy's template string and ordered
 * replacements are edited through the text box, the list view and per-replacement dialogs. Saving,
 * creating and deleting change the _templates list and persist it through the first registered
 * load/save helper. They then refill the combo's binding list and reselect by Id, which reloads
 * the working copy through OnCurrentItemChanged. UIOperation is raised around these reloads so
 * VisibilityChanged ignores checkbox changes they cause, and OnLoad must run first because it
 * fills _templates and sets the working copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.Tools.NameTemplates
{
    public partial class NameTemplateControl : UserControl
    {
        /// <summary>
        /// Working copy being edited; it is only ever assigned a deep clone in ChangeTemplate, so
        /// edits reach _templates only when SaveTemplate_Click copies it back.
        /// </summary>
        private Template _selectedTemplate;
        /// <summary>
        /// Stored templates in combo order; this list, not the working copy, is what SaveTemplates
        /// hands to the helper.
        /// </summary>
        private List<Template> _templates = new List<Template>();
        /// <summary>
        /// Feeds the combo box; its DataSource is the one BindingList created in
        /// InitializeTemplatesCombo and refilled in place by UpdateBindingList.
        /// </summary>
        private readonly BindingSource _binding = new BindingSource();
        /// <summary>
        /// True while code, not the user, changes the checkbox or the current template;
        /// VisibilityChanged returns early while it is set.
        /// </summary>
        bool UIOperation;
        /// <summary>
        /// Menu shown by the last click on the new-replacement button; released on the next click.
        /// </summary>
        private ContextMenu _replacementMenu;
        public NameTemplateControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Обновление ListView
        /// </summary>
        private void UpdateListView()
        {

            // The list is rebuilt from scratch, so the numbering always follows the replacements'
            // current order. It needs _selectedTemplate to be set, which OnLoad does first.
            _lvReplacements.Items.Clear();
            var template = _selectedTemplate;
            var replacements = template.Replacements.ToArray();
            for (var i = 0; i < replacements.Length; i++)
            {
                var replacement = replacements[i];
                var item = new ListViewItem();

                // The label is the one-based position in braces, so the third replacement is shown
                // as {3}.
                item.Text = @"{" + string.Format("{0}", i + 1) + @"}";
                // The Tag keeps the replacement instance itself, so edit and delete act on the
                // object inside the working copy.
                item.Tag = replacement;
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, replacement.ToString()));
                _lvReplacements.Items.Add(item);
            }
            // Clearing the items drops any selection, so the Edit and Delete buttons are
            // re-evaluated.
            UpdateUI();
        }
        /// <summary>
        /// Создание замены
        /// </summary>
        private void CreateNewReplacement_Click(object sender, EventArgs e)
        {

            // The menu from the previous click is disposed before a new one replaces it.
            if (_replacementMenu != null)
            {
                _replacementMenu.Dispose();
            }
            ContextMenu menu = new ContextMenu();
            _replacementMenu = menu;
            // Each click builds fresh replacement instances, one per menu item, so a cancelled
            // dialog leaves nothing behind in the template.
            Replacement replacement = new NumberReplacement();
            int index = menu.MenuItems.Add(new MenuItem(replacement.Name) { Tag = replacement });
            MenuItem menuItem = menu.MenuItems[index];
            menuItem.Click += MenuItem_Click;

            replacement = new StringReplacement();
            index = menu.MenuItems.Add(new MenuItem(replacement.Name) { Tag = replacement });
            menuItem = menu.MenuItems[index];
            menuItem.Click += MenuItem_Click;

            replacement = new LetterReplacement();
            index = menu.MenuItems.Add(new MenuItem(replacement.Name) { Tag = replacement });
            menuItem = menu.MenuItems[index];
            menuItem.Click += MenuItem_Click;

            // Opens the menu at the top-left corner of the New button.
            menu.Show(_btnNew, new System.Drawing.Point(0, 0));
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            var item = sender as MenuItem;
            if (item == null)
            {
                return;
            }
            var replacement = item.Tag as Replacement;
            if (replacement == null)
            {
                return;
            }
            // The replacement's own control is shown in a generic properties dialog; only OK
            // appends it to the working copy and refreshes the numbering.
            using (ScalablePropertiesForm dlg = new ScalablePropertiesForm(LR.GetIcon("Replacement.ico"), replacement.Name, replacement.CreateControl()))
            {
                DialogResult dlgRes = dlg.ShowDialog();
                if (dlgRes == DialogResult.OK)
                {
                    _selectedTemplate.Replacements.Add(replacement);
                    UpdateListView();
                }
            }
        }
        /// <summary>
        /// Редактирование замены
        /// </summary>


        private void EditReplacement_Click(object sender, EventArgs e)
        {

            if (_lvReplacements.SelectedItems.Count <= 0)
            {
                return;
            }
            // Edits the instance stored in the working copy; on OK the list is rebuilt so its
            // description column shows the new values.
            var replacement = _lvReplacements.SelectedItems[0].Tag as Replacement;
            if (replacement == null)
            {
                return;
            }
            using (ScalablePropertiesForm dlg = new ScalablePropertiesForm(LR.GetIcon("Replacement.ico"), replacement.Name, replacement.CreateControl()))
            {
                DialogResult dlgRes = dlg.ShowDialog();
                if (dlgRes == DialogResult.OK)
                {
                    UpdateListView();
                }
            }
        }
        /// <summary>
        /// Удаление замены
        /// </summary>

        private void Delete_Click(object sender, EventArgs e)
        {

            // Takes the first selected item; UpdateUI keeps this button disabled while nothing is
            // selected. Only the working copy changes until the template is saved.
            _selectedTemplate.Replacements.Remove(_lvReplacements.SelectedItems[0].Tag as Replacement);
            UpdateListView();
        }
        /// <summary>
        /// Сохранение текущего шаблона
        /// </summary>

        public void SaveTemplates()
        {
            // The text box is copied into the working copy first, then the whole _templates list
            // goes to the first registered helper; nothing is written when no helper is registered
            // or the first entry is null.
            _selectedTemplate.TemplateString = _tbxTemplate.Text;
            var helpers = LoadSaveTemplateHelperRegistrator.GetTypesList();
            if (helpers.Count > 0 && helpers[0] != null)
            {
                helpers[0].SaveTemplates(_templates);
            }
        }
        /// <summary>
        /// Смена шаблона
        /// </summary>

        private void ChangeTemplate(Template template)
        {
            // The deep clone separates the working copy from the stored entry, so edits to text or
            // replacements leave _templates untouched until saved.
            _selectedTemplate = (Template)template.DeepClone();
            _tbxTemplate.Text = _selectedTemplate.TemplateString;
            // Setting Checked raises CheckStateChanged when the value changes; callers hold
            // UIOperation true so VisibilityChanged ignores it.
            _chbxVisibility.Checked = template.VisibleOnlyProject;



            UpdateListView();
        }
        /// <summary>
        /// Загрузка шаблона
        /// </summary>

        private void OnLoad(object sender, EventArgs e)
        {
            // Loads from the first registered helper if there is one; when that gives no
            // templates, a single blank Template is added so there is a template to select.
            var helpers = LoadSaveTemplateHelperRegistrator.GetTypesList();
            if (helpers.Count > 0 && helpers[0] != null)
            {
                _templates = helpers[0].LoadTemplates();
            }
            if (_templates.Count == 0)
            {
                _templates.Add(new Template());
            }

            // The guard keeps the first checkbox update from running the visibility logic.
            UIOperation = true;
            ChangeTemplate(_templates[0]);
            InitializeTemplatesCombo();
            UIOperation = false;
        }
        /// <summary>
        /// Инициализация списка шаблонов
        /// </summary>

        private void InitializeTemplatesCombo()
        {
            // A separate BindingList is filled from _templates; UpdateBindingList later clears and
            // refills this same instance.
            BindingList<Template> bindingList = new BindingList<Template>();
            _templates.ForEach(bindingList.Add);

            bindingList.AllowNew = true;
            bindingList.AllowRemove = true;
            bindingList.AllowEdit = true;



            // Subscribed before DataSource is set, so any current-item notification raised by the
            // binding reaches OnCurrentItemChanged. The shown code calls this method only from
            // OnLoad; a second call would add a second subscription.
            _binding.CurrentItemChanged += OnCurrentItemChanged;
            _binding.DataSource = bindingList;
            _comboTemplates.DataSource = _binding;
            _comboTemplates.DisplayMember = "Description";
        }

        private void OnCurrentItemChanged(object sender, EventArgs e)
        {
            // Current is null while the list is empty, for example between Clear and refill in
            // UpdateBindingList; that case is ignored.
            var template = (Template)_binding.Current;

            if (template == null)
            {
                return;
            }
            // Each change of combo position reloads the working copy from the newly current stored
            // template, replacing any unsaved edits of the previous one.
            UIOperation = true;
            ChangeTemplate(template);
            UIOperation = false;
        }
        /// <summary>
        /// Обновление кнопок в зависимости от выбранной замены
        /// </summary>

        private void UpdateUI()
        {
            if (_lvReplacements.SelectedItems.Count > 0)
            {
                _btnDelete.Enabled = true;
                _btnEdit.Enabled = true;
            }
            else
            {
                _btnDelete.Enabled = false;
                _btnEdit.Enabled = false;
            }
        }
        /// <summary>
        /// Проверка правильности работы шаблона
        /// </summary>

        private void OnTest_Click(object sender, EventArgs e)
        {
            // Unsaved text is pushed into the working copy so the test form sees the current
            // edits.
            _selectedTemplate.TemplateString = _tbxTemplate.Text;
            using (TestNameTemplateForm testForm = new TestNameTemplateForm(Template))
            {
                testForm.ShowDialog();
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }
        /// <summary>
        ///Шаблон
        /// </summary>
        public Template Template
        {
            get
            {
                // Returns the working copy, including edits not yet saved into _templates.
                return _selectedTemplate;
            }
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        private void CreateNewTemplate(object sender, EventArgs e)
        {
            // Names of stored templates are split by their VisibleOnlyProject flag and passed to
            // the save dialog.
            var visibleOnlyProject = new List<string>();
            var visibleInConfiguration = new List<string>();

            foreach (Template templ in _templates)
            {
                if(templ.VisibleOnlyProject)
                {
                    visibleOnlyProject.Add(templ.Name);
                }
                else
                {
                    visibleInConfiguration.Add(templ.Name);
                }
            }

            Template _template = null;
                        
            using (var dlg = new SaveTemplateDialog(_selectedTemplate, visibleOnlyProject, visibleInConfiguration))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // On OK the current text is copied in, a Clone of the working copy is appended
                    // and the whole list is persisted; on cancel the method returns with nothing
                    // changed.
                    _selectedTemplate.TemplateString = _tbxTemplate.Text;
                    _template = (Template)_selectedTemplate.Clone();
                    _templates.Add(_template);
                    SaveTemplates();
                }
                else
                {
                    return;
                }
            }

            // Rebinding and then selecting the new entry by Id moves the combo to it and reloads
            // the working copy from it.
            UpdateBindingList();
            SelectItem(_template);

        }

        private void SaveTemplate_Click(object sender, EventArgs e)
        {

            // Finds the stored template with the working copy's Id; if none matches, nothing is
            // stored or persisted, but the list is still rebound.
            _selectedTemplate.TemplateString = _tbxTemplate.Text;
            Template template = null;
            foreach (Template templ in _templates)
            {
                if (templ.Id == _selectedTemplate.Id)
                {
                    template = templ;
                    break;
                }
            }
            if(template != null)
            {
                // A deep clone is stored so the list entry and the working copy stay independent
                // after saving.
                _templates[_templates.IndexOf(template)] = (Template)_selectedTemplate.DeepClone();
                SaveTemplates();
            }

            // Captured before rebinding because refilling the list can change the current item,
            // which replaces _selectedTemplate through OnCurrentItemChanged.
            var selected = _selectedTemplate;

            UpdateBindingList();
            SelectItem(selected);
        }

        private void SelectItem(Template selected)
        {
            Template tempTemplate = null;
            // Matches by Id rather than by reference, since the list holds separate clones.
            // Setting Position moves the combo and reloads the working copy; with no match the
            // position is left as it was.
            foreach(Template templ in _binding.List)
            {
                if (templ.Id == selected.Id)
                {
                    tempTemplate = templ;
                    break;
                }
            }
            if(tempTemplate != null)
            {
                _binding.Position = _binding.List.IndexOf(tempTemplate);
            }
        }

        private void UpdateBindingList()
        {
            // Requires InitializeTemplatesCombo to have run. If the last template was removed, a
            // blank one is added to _templates here so the combo is never empty; it is not
            // persisted at this point.
            BindingList<Template> bindingList = (_binding.DataSource as BindingList<Template>);
            bindingList.Clear();
            if (_templates.Count == 0)
            {
                _templates.Add(new Template());
            }
            _templates.ForEach(bindingList.Add);
        }

        private void DeleteTemplate(object sender, EventArgs e)
        {
            Template template = null;
            // The loop has no break, so when several stored templates share the Id, the last of
            // them is removed.
            foreach (Template templ in _templates)
            {
                if(templ.Id == _selectedTemplate.Id)
                {
                    template = templ;
                }
            }
            if (template != null)
            {
                _templates.Remove(template);
                SaveTemplates();
            }

            // The combo then shows whichever item the binding source makes current.
            UpdateBindingList();
        }

        private void VisibilityChanged(object sender, EventArgs e)
        {
            // Changes made by code are ignored; the flag is then raised so that flipping the
            // checkbox back below does not re-enter this handler.
            if (UIOperation)
            {
                return;
            }
            UIOperation = true;

            // Stored names are grouped by their VisibleOnlyProject flag to see whether the
            // selected name is already used among templates of the target visibility.
            var visibleOnlyProject = new List<string>();
            var visibleInConfiguration = new List<string>();

            foreach (Template templ in _templates)
            {
                if (templ.VisibleOnlyProject)
                {
                    visibleOnlyProject.Add(templ.Name);
                }
                else
                {
                    visibleInConfiguration.Add(templ.Name);
                }
            }

            // Example: checking the box for template A while another project-only template is also
            // named A opens the save dialog, where OK saves and cancel flips the box back. With no
            // such clash, the flag is set on the working copy and saved directly.
            if(_chbxVisibility.Checked)
            {
                if (visibleOnlyProject.Contains(_selectedTemplate.Name))
                {
                    using (var dlg = new SaveTemplateDialog(_selectedTemplate, _chbxVisibility.Checked, visibleOnlyProject, visibleInConfiguration))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            SaveTemplate_Click(this, EventArgs.Empty);
                        }
                        else
                        {
                            _chbxVisibility.Checked = !_chbxVisibility.Checked;
                        }
                    }
                }
                else
                {
                    _selectedTemplate.VisibleOnlyProject = _chbxVisibility.Checked;
                    SaveTemplate_Click(this, EventArgs.Empty);
                }
            }

            else if (!_chbxVisibility.Checked)
            {
                // Unchecking is handled the same way, except the name is looked up among templates
                // visible in the configuration.
                if (visibleInConfiguration.Contains(_selectedTemplate.Name))
                {
                    using (var dlg = new SaveTemplateDialog(_selectedTemplate, _chbxVisibility.Checked, visibleOnlyProject, visibleInConfiguration))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            SaveTemplate_Click(this, EventArgs.Empty);
                        }
                        else
                        {
                            _chbxVisibility.Checked = !_chbxVisibility.Checked;
                        }
                    }
                }
                else
                {
                    _selectedTemplate.VisibleOnlyProject = _chbxVisibility.Checked;
                    SaveTemplate_Click(this, EventArgs.Empty);
                }
            }

            UIOperation = false;


            
        }
    }
}
