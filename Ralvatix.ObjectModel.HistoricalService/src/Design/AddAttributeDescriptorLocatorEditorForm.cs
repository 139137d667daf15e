/*
 * Shows a dialog where the user picks tags or pens (history sources) from a project or library
 * tree, and turns that choice into HistoryItemSettingsBuilder entries. On load, Initialiaze
 * chooses one tree viewer from the context and subscribes to its selection. Each selection change
 * runs ValidateData, which sets the selection kind and either fills the tag attribute editor or
 * collects pens. UpdateUI then sets the hint line and the OK and Clear buttons. The editor's own
 * change event feeds m_tagHistorySourceBuilders, and GetHistoryItemSettingsBuilder reads that list
 * or the pens after the dialog closes. Window, splitter and tree expand state are saved to a
 * per-user configuration section on every close and restored on the next load.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Design
{

  using System;
  using System.Collections.Generic;
  using System.Configuration;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Windows.Forms;
  using System.Linq;
  using Ralvatix.Tools;
  using Ralvatix.Tools.Binding;
  using Ralvatix.Tools.HostFramework;
  using Ralvatix.Tools.Logging;
  using Ralvatix.Tools.Synchronization;
  using Ralvatix.Tools.UIBlocks;
  using Ralvatix.Tools.Utilities;
  using Ralvatix.ObjectModel.Binding;
  using Ralvatix.ObjectModel.Binding.Settings;
  using Ralvatix.ObjectModel.HistoricalService.DataSources;
  using Ralvatix.ObjectModel.HistoricalService.Resources;
  using Ralvatix.ObjectModel.ProjectManaging;
  using Ralvatix.ObjectModel.TagManaging;
  using Ralvatix.ObjectModel.Trees;
  using Ralvatix.ObjectModel.Trees.Design;
  using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

  /// <summary>
  /// Uses of this class are flagged as obsolete, and the message names
  /// GroupTrendTagsDataSourceSelectTagForm as its replacement.
  /// </summary>
  [Obsolete("Класс устарел и заменен на GroupTrendTagsDataSourceSelectTagForm !!!")]
  public class AddAttributeDescriptorLocatorEditorForm : Form
  {
    /// <summary>
    /// OnLoad restores with this key and OnFormClosing saves with it, so what is saved on close is
    /// what is read back on the next load.
    /// </summary>
    private const string ProjectViewerControlStateKey =
      "Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.ProjectViewerControl";

    private const string LibraryViewerControlStateKey =
      "Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.LibraryViewerControl";

    /// <summary>
    /// Copied into m_helpString on load, and used both by the help provider and by the Help button.
    /// </summary>
    private const string HelpTopic = "reportdsgrouptrendtags";

    /// <summary>
    /// Set only by ValidateData and Initialiaze. It chooses the branch in UpdateUI and the branch
    /// in GetHistoryItemSettingsBuilder.
    /// </summary>
    private enum SelectedItem
    {
      None,
      Tag,
      Pen,
    }

    private SelectedItem m_selectedItem;

    /// <summary>
    /// Used in three ways: to resolve the tree node in SetCurrentViewer, as the IServiceProvider in
    /// GetHistoryItemSettingsBuilder, and as the context given to every locator built.
    /// </summary>
    private readonly object m_context;

    /// <summary>
    /// Points at one of the two viewer controls once SetCurrentViewer has run. All selection reads
    /// and splitter state go through it.
    /// </summary>
    private ProjectBrowserControl m_currentProjectViewer;

    private string m_helpString;

    private bool m_isLibrary;

    /// <summary>
    /// Fixed at construction. UpdateUI applies it last, so OK and Clear stay disabled in every
    /// state.
    /// </summary>
    private readonly bool m_isReadOnly;

    /// <summary>
    /// Holds the pens collected in the Pen state. ValidateData sets it to null at the start of
    /// every selection change.
    /// </summary>
    private List<HistorySource> m_historySources;

    /// <summary>
    /// Holds a copy of the tag editor's builders. It stays null until the editor first raises
    /// SelectionChanging, and ValidateData does not reset it.
    /// </summary>
    private List<TagHistorySourceBuilder> m_tagHistorySourceBuilders;

    /// <summary>
    /// The default section name that GetConfigurationSection reads and writes through
    /// GetDefaultSectionName.
    /// </summary>
    public const string SectionName = "АttributeDescriptorLocatorEditor";

    /// <summary>
    /// Each form creates its own bitmaps here, and Dispose releases them. m_okIcon marks a valid
    /// selection in the hint picture box.
    /// </summary>
    private readonly Bitmap m_okIcon = Resources.LR.GetIcon("Ok_small.ico").ToBitmap();

    private readonly Bitmap m_errorIcon = Resources.LR.GetIcon("exclamation_small.ico").ToBitmap();

    /// <summary>
    /// This starts empty rather than null, so the first tag selection always counts as changed and
    /// loads the editor.
    /// </summary>
    private List<TagDescriptor> m_lastSelTags = new List<TagDescriptor>();

    /// <summary>
    /// The viewers and the tag editor exist only after InitializeComponent, so it must run before
    /// the lines below touch them.
    /// </summary>
    public AddAttributeDescriptorLocatorEditorForm(object context, bool isReadOnly)
    {
      InitializeComponent();

      m_projectViewerControl.MultiSelect = true;
      m_librariesViewerControl.MultiSelect = true;

      m_context = context;
      m_isReadOnly = isReadOnly;

      // The tag editor reports attribute changes through this event. The chosen builders are
      // copied here, and UpdateUI then uses that copy to enable OK.
      m_historySourcesForTagEditor.SelectionChanging += TagAttributeEditorSelectionChanging;
    }

    private void OnLoad(object sender, EventArgs e)
    {
      // Only the project tree lists HistorySource items. Pens can therefore be picked only when
      // the context selects the project viewer, and the library tree offers tags alone.
      m_projectViewerControl.SetShowTypes(new[] { typeof(TagDescriptor), typeof(HistorySource), });
      m_librariesViewerControl.SetShowTypes(new[] { typeof(TagDescriptor) });

      // The saved expand state of each tree is restored under its own key, so the project and
      // library trees do not overwrite each other.
      TreeViewState.GetState(ProjectViewerControlStateKey).Update(m_projectViewerControl.TreeBuilder.TreeView);
      TreeViewState.GetState(LibraryViewerControlStateKey).Update(m_librariesViewerControl.TreeBuilder.TreeView);

      m_helpString = HelpTopic;
      HelpUtilities.InitHelpProvider(ref helpProvider1, this, m_helpString);

      // Initialiaze must run before LoadState, because LoadControlsState uses
      // m_currentProjectViewer, which is only assigned in SetCurrentViewer.
      Initialiaze();

      // With create set to false, a first run gets a null section, and LoadState then leaves the
      // designer layout unchanged.
      LoadState(GetConfigurationSection(LoadConfiguration(), false));
    }

    /// <summary>
    /// FormClosing fires for OK, Cancel and Clear alike, so tree, window and splitter state are
    /// saved however the dialog ends.
    /// </summary>
    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
      TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectViewerControl.TreeBuilder.TreeView);
      TreeViewState.GetState(LibraryViewerControlStateKey).Save(m_librariesViewerControl.TreeBuilder.TreeView);

      SaveState();
    }

    /// <summary>
    /// Subscribed only to the current viewer in Initialiaze. Each selection change re-evaluates the
    /// whole selection from scratch.
    /// </summary>
    private void OnSelectedItemChanged(object sender, EventArgs e)
    {
      ValidateData();
    }

    private void OnHelpButton(object sender, EventArgs e)
    {
      HelpUtilities.ShowTopic(this, m_helpString);
    }

    /// <summary>
    /// Puts the form into the None state and picks the viewer before any selection event can
    /// arrive.
    /// </summary>
    private void Initialiaze()
    {
      m_selectedItem = SelectedItem.None;

      SetCurrentViewer();

      m_selectAttributeLabel.Text = string.Empty;

      // Only the viewer chosen for the context is subscribed. The hidden viewer's selection never
      // reaches ValidateData.
      m_currentProjectViewer.SelectedItemChanged += OnSelectedItemChanged;

      // The attribute editor panel stays collapsed until a tag is selected.
      m_splitContainer.Panel2Collapsed = true;
      UpdateUI();
    }

    /// <summary>
    /// The kind of selection is decided by the first selected object alone. For example, [pen, tag]
    /// takes the Pen branch and keeps only the pen, while [tag, pen] takes the Tag branch and keeps
    /// only the tag.
    /// </summary>
    private void ValidateData()
    {
      // The pen list and the selection kind are reset before the selection is inspected. A stale
      // pen list must not survive a switch to tags or to an empty selection.
      m_historySources = null;
      m_selectedItem = SelectedItem.None;

      var selectedObjects = m_currentProjectViewer.GetSelectedObjects();
      if (selectedObjects != null && selectedObjects.Count > 0)
      {
        // Tag is assumed first. Every branch that is not a pen keeps this value, including the one
        // for an unrecognised object type.
        m_selectedItem = SelectedItem.Tag;

        // был выбран тег
        if (selectedObjects[0] is TagDescriptor)
        {
          m_splitContainer.Panel2Collapsed = false;
          var selTags = new List<TagDescriptor>();
          // OfType drops every selected item that is not a TagDescriptor, so a mixed selection
          // loads only its tags into the editor.
          selTags.AddRange(selectedObjects.OfType<TagDescriptor>()); 

          // проверка, если выбран точно такой же набор параметров как и до этого 
          // то затирать выбор пера не надо 
          bool isSameTags = false;
          // A repeated tag selection counts as unchanged when every tag of the larger set is found
          // in the smaller one. For example, a last selection {A, B} and a new one {B, A} count as
          // the same. The editor is then not reloaded, so the attributes already ticked in it are
          // kept.
          if(m_lastSelTags != null && m_lastSelTags.Count > 0 )
          {
            // For example, a last set {A, B, C} and a new set {A, B} differ because C is missing
            // from the new one, so the editor reloads.
            if( m_lastSelTags.Count > selTags.Count  )
              isSameTags = m_lastSelTags.TrueForAll(selTags.Contains);
            else
              isSameTags = selTags.TrueForAll(m_lastSelTags.Contains);
          }

          // The editor is reloaded only for a changed tag set. After a reload, the new set becomes
          // the reference for the next comparison.
          if( !isSameTags )
          {
            // Loading new tags into the editor may raise its SelectionChanging event. That event,
            // not this method, refreshes m_tagHistorySourceBuilders.
            m_historySourcesForTagEditor.LoadSources(selTags);
            m_lastSelTags = new List<TagDescriptor>();
            m_lastSelTags.AddRange(selTags);
          }
        }
        else if (selectedObjects.Count == 1 && selectedObjects[0] is HistoricalManager ||
                 selectedObjects[0] is HistorySource)
        {
          m_splitContainer.Panel2Collapsed = true;
          m_selectAttributeLabel.Text = string.Empty;
          // The tag editor is cleared so that attributes ticked for tags are not shown while pens
          // are chosen.
          m_historySourcesForTagEditor.LoadSources(null);
          // Emptying the last tag set makes the next tag selection count as changed and reload the
          // editor.
          m_lastSelTags = new List<TagDescriptor>();

          var historySources = new List<HistorySource>();
          if (m_currentProjectViewer != null)
          {
            // The selection is read again here, and only HistorySource items are kept. A lone
            // HistoricalManager therefore leaves an empty list, and the Pen state shows no hint
            // with OK disabled.
            selectedObjects = m_currentProjectViewer.GetSelectedObjects();
            if (selectedObjects != null && selectedObjects.Count > 0)
              historySources.AddRange(selectedObjects.OfType<HistorySource>());
          }

          m_historySources = historySources;
          m_selectedItem = SelectedItem.Pen;
        }
        else
          m_splitContainer.Panel2Collapsed = true;
      }

      // Also runs for an empty or null selection, which leaves the None state and its prompt.
      UpdateUI();
    }

    private void SetCurrentViewer()
    {
      // m_currentProjectViewer is assigned only when the context resolves to a primary or a
      // library tree node. Any other context leaves it null.
      ObjectTreeNode currentTreeNode =
        (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), m_context);

      // The primary node selects the project tree and the library node selects the library tree.
      // Only the chosen viewer is made visible.
      if (currentTreeNode is TaggedObjectPrimaryTreeNode)
      {
        m_currentProjectViewer = m_projectViewerControl;
        m_projectViewerControl.Visible = true;
        m_librariesViewerControl.Visible = false;

        m_isLibrary = false;
      }
      else if (currentTreeNode is TaggedObjectLibraryTreeNode)
      {
        m_currentProjectViewer = m_librariesViewerControl;
        m_projectViewerControl.Visible = false;
        m_librariesViewerControl.Visible = true;

        m_isLibrary = true;
      }
    }

    /// <summary>
    /// Called after Initialiaze, after every selection change and after every tag editor change, so
    /// it always reflects the latest state.
    /// </summary>
    private void UpdateUI()
    {
      // проверка валидности выбранных объектов

      switch (m_selectedItem)
      {
        case SelectedItem.Pen:
          CheckUIStateForPen();
          break;

        case SelectedItem.Tag:
          CheckUIStateForTag();
          break;

        case SelectedItem.None:
          // No selection clears the icon and shows the prompt to pick a tag or pen.
          m_hintPath.Text = Resources.Strings.SelectTagOrPen;
          m_ClearButton.Enabled = false;
          m_OKButton.Enabled = false;
          m_hintPathPictureBox.Image = null;
          break;
      }

      // Read-only mode is applied after the per-state checks, so it overrides any enabling done by
      // them.
      if (m_isReadOnly)
      {
        m_ClearButton.Enabled = false;
        m_OKButton.Enabled = false;
      }
    }

    private void CheckUIStateForPen()
    {
      bool allowEdit = false;
      // OK and Clear stay disabled until at least one pen has been collected. With one pen, its
      // saved path, tag and attribute are shown. With several, only their count is shown.
      if (m_historySources != null && m_historySources.Count >= 1)
      {
        allowEdit = true;
        if (m_historySources.Count == 1)
        {
          // For a single pen, the PenFound resource text is followed by " - path.tag.attribute",
          // built from the pen's saved hint path and its Tag and Attribute.
          m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
            Resources.Strings.PenFound + " - {0}.{1}.{2}",
            ((Locator)m_historySources[0].Node).SavedHintPath,
            m_historySources[0].Tag,
            m_historySources[0].Attribute);
        }
        else
        {
          // The inner Format puts the pen count into NPenFound. For example, three pens put 3 in
          // its placeholder.
          m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
            string.Format(Resources.Strings.NPenFound, m_historySources.Count));
        }

        m_hintPathPictureBox.Image = m_okIcon;
      }
      else
      {
        m_hintPath.Text = string.Empty;
        m_hintPathPictureBox.Image = null;
      }

      m_ClearButton.Enabled = allowEdit;
      m_OKButton.Enabled = allowEdit;
    }

    private void CheckUIStateForTag()
    {
      bool allowEdit = false;
      // This works the same as for pens, but it counts the tag history source builders taken from
      // the attribute editor.
      if (m_tagHistorySourceBuilders != null && m_tagHistorySourceBuilders.Count >= 1)
      {
        allowEdit = true;
        if (m_tagHistorySourceBuilders.Count == 1)
        {
          // For a single builder, its TagName fills the placeholder in AttributeFoundInPath.
          m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
            Resources.Strings.AttributeFoundInPath,
            m_tagHistorySourceBuilders[0].TagName);
        }
        else if (m_selectedItem == SelectedItem.Tag)
        {
          m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
            string.Format(Resources.Strings.NTagsFound, m_tagHistorySourceBuilders.Count));
        }

        m_hintPathPictureBox.Image = m_okIcon;
      }
      else
      {
        m_hintPath.Text = string.Empty;
        m_hintPathPictureBox.Image = null;
      }

      m_ClearButton.Enabled = allowEdit;
      m_OKButton.Enabled = allowEdit;
    }

    /// <summary>
    /// Raised by the tag editor on every change to its ticked attributes. The OK button in the Tag
    /// state depends on what this handler copies.
    /// </summary>
    private void TagAttributeEditorSelectionChanging(object sender, EventArgs e)
    {
      var sorceBuilders = m_historySourcesForTagEditor.GetBuilders();
      // The builders are replaced with the editor's result. An empty or null result
      // leaves an empty list.
      m_tagHistorySourceBuilders = new List<TagHistorySourceBuilder>();
      if (sorceBuilders != null)
      {
        m_tagHistorySourceBuilders.AddRange(sorceBuilders);
      }

      UpdateUI();
    }

    /// <summary>
    /// Meant to be read after the dialog closes. It gives one entry per pen, or one per attribute
    /// of each tag builder. For example, one tag builder with groups G1 [a, b] and G2 [c] yields
    /// three entries, two named after G1 and one after G2.
    /// </summary>
    public List<HistoryItemSettingsBuilder> GetHistoryItemSettingsBuilder()
    {
      List<HistoryItemSettingsBuilder> result = new List<HistoryItemSettingsBuilder>();
      IServiceProvider serviceProvider = m_context as IServiceProvider;
      // Without a service provider in the context, null is returned instead of an empty list.
      // Callers must handle both.
      if (serviceProvider == null)
        return null;

      // The manager is needed only to turn settings group ids into names through
      // GetHistorySettingsGroup.
      IHistoricalManager hManager = (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));

      // выбрали перо
      if (m_selectedItem == SelectedItem.Pen)
      {
        // Every pen yields an entry. When GetHistorySourceAttributeLocator returns null, the entry
        // is still added with a null Locator.
        foreach (HistorySource pen in m_historySources)
        {
          // создание атрибута
          AttributeDescriptorLocator locator = GetHistorySourceAttributeLocator(pen, m_context);

          // добавление новой записи в свойства группы трендов
          HistoryItemSettingsBuilder historyItemSettingsBuilder = new HistoryItemSettingsBuilder()
          {
            Context = m_context,
            HistoryGroup = GetHistorySettingsGroup(hManager, pen.SettingsGroupId),
            Locator = locator
          };

          result.Add(historyItemSettingsBuilder);
        }
      }
      // выбрали тег
      else
      {
        // The tag branch also runs when nothing was selected. A selection with no usable tag,
        // holder or descriptor adds nothing.
        foreach (TagHistorySourceBuilder tagHistorySourceBuilder in m_tagHistorySourceBuilders)
        {
          // выбранное имя тега
          string tagName = tagHistorySourceBuilder.TagName;

          // определение TagDescriptor 
          TaggedObjectHolderTreeNode tagHolder = tagHistorySourceBuilder.Owner as TaggedObjectHolderTreeNode;

          // The tag is looked up by name on the TaggedObject held by the builder's owner node.
          // Each lookup that fails skips this builder silently.
          if (tagHolder != null && tagHolder.StoredObject != null)
          {
            TaggedObject taggedObject = tagHolder.StoredObject as TaggedObject;

            if (taggedObject != null && taggedObject.TagDescriptors != null && taggedObject.TagDescriptors.Count > 0)
            {
              TagDescriptor tagDescriptor = taggedObject.TagDescriptors[tagName];

              if (tagDescriptor != null)
              {
                // определение самих атрибутов - пока из буфера Builderа т.к. они уже имееются
                foreach (var settingsGroupIndex in tagHistorySourceBuilder.SettingsGroupAndAttributes)
                {
                  // Tag attributes are located with PathType.Relative, while pens use the path
                  // type chosen by TagDescriptorLocator.GetPreferredPathType.
                  foreach (var attribute in settingsGroupIndex.Value)
                  {
                    // создание атрибута
                    AttributeDescriptorLocator locator = AttributeDescriptorLocator.Load(tagDescriptor, attribute, m_context, PathType.Relative);

                    // добавление новой записи в свойства группы трендов
                    HistoryItemSettingsBuilder historyItemSettingsBuilder = new HistoryItemSettingsBuilder()
                    {
                      Context = m_context,
                      HistoryGroup = GetHistorySettingsGroup(hManager, settingsGroupIndex.Key),
                      Locator = locator
                    };

                    result.Add(historyItemSettingsBuilder);
                  }
                }
              }
            }
          }
        }
      }
      

      return result;
    }

    /// <summary>
    /// возвращает имя группы истории
    /// </summary>
    /// <param name="id">Id группы</param>
    /// <returns></returns>
    private static string GetHistorySettingsGroup(IHistoricalManager manager, Guid id)
    {
      // Groups are scanned in order, and the first one whose Id matches supplies the name.
      foreach (HistorySettingsGroup historySettingsGroup in manager.HistorySettingsGroups)
      {
        if (historySettingsGroup.Id == id)
          return historySettingsGroup.Name;
      }

      // An unknown group id yields an empty name rather than null.
      return string.Empty;
    }


    /// <summary>
    /// Resolves a pen through a chain: its node as a Locator finds the primary tree node, that
    /// node's object is the controller, and the controller's TagDescriptors give the tag. Null is
    /// returned at the first link that is missing.
    /// </summary>
    private static AttributeDescriptorLocator GetHistorySourceAttributeLocator(
      IHistorySource pen,
      object context)
    {
      if (pen == null)
        return null;

      // получение контроллера пера
      TaggedObjectPrimaryTreeNode taggedObjectPrimaryTreeNode = (TaggedObjectPrimaryTreeNode)((Locator)pen.Node).Find(pen);
      if (taggedObjectPrimaryTreeNode == null)
        return null;

      // получение Controller'а
      ITaggedObject controller = taggedObjectPrimaryTreeNode.PeekObject();
      if (controller == null)
        return null;

      // получение TagDescriptor 
      TagDescriptor tagDescriptor = controller.TagDescriptors[pen.Tag];
      if (tagDescriptor == null)
        return null;

      return AttributeDescriptorLocator.Load(
        tagDescriptor,
        pen.Attribute,
        context,
        TagDescriptorLocator.GetPreferredPathType(tagDescriptor, context));
    }

    #region --"Client methods"--

    /// <summary>
    /// A new Guid is built on every read, but its value never changes. It is the key of the control
    /// element in the configuration section.
    /// </summary>
    private static Guid FormId
    {
      get { return new Guid("{84C59544-3492-424a-89D6-1A5483EB73A0}"); }
    }

    /// <summary>
    /// Called once on load and again in SaveState, so the save step opens the configuration afresh
    /// rather than reusing the one read on load.
    /// </summary>
    public static Configuration LoadConfiguration()
    {
      Configuration configuration;

      // Opening the shared configuration happens inside a FileSync scope. That scope is disposed
      // even when the open throws.
      using (FileSync fileSync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
      {

        configuration = HostConfiguration.Instance.OpenAssemblyConfiguration(
          "Ralvatix.ObjectModel.BindingWindows",
          ConfigurationUserLevel.PerUserRoamingAndLocal);
      }

      return configuration;
    }

    /// <summary>
    /// The steps are ordered: open the configuration, get or create the section, fill it from the
    /// form, then write it to disk.
    /// </summary>
    public void SaveState()
    {
      Configuration configuration = LoadConfiguration();

      ObjectBindingFormConfigurationSection section =
        GetConfigurationSection(configuration, true);

      SaveState(section);

      // Save failures are only logged, so closing the form never fails because of the settings
      // file.
      SaveConfiguration(configuration, this);
    }

    /// <summary>
    /// Any exception from Save is logged with the given window as owner and is not rethrown.
    /// </summary>
    public static void SaveConfiguration(
      Configuration configuration,
      IWin32Window window)
    {
      try
      {
        configuration.Save();
      }
      catch (Exception ex)
      {
        Log.TraceError(ObjectModelLog.Trace, ex, window);
      }
    }

    public static string GetDefaultSectionName()
    {
      return SectionName;
    }

    public static ObjectBindingFormConfigurationSection GetConfigurationSection(
      Configuration configuration,
      bool create,
      string sectionName)
    {
      ObjectBindingFormConfigurationSection section =
        (ObjectBindingFormConfigurationSection)configuration.GetSection(sectionName);

      // A missing section is created only when the caller asks for it. Loading therefore gets null
      // on a first run, and LoadState ignores it.
      if (section == null && create)
      {
        section = new ObjectBindingFormConfigurationSection();
        // The new section is registered under the same name, so a later load with create set to
        // false finds it.
        configuration.Sections.Add(sectionName, section);
      }

      return section;
    }

    public static ObjectBindingFormConfigurationSection GetConfigurationSection(
      Configuration configuration,
      bool create)
    {
      return
        GetConfigurationSection(
          configuration,
          create,
          GetDefaultSectionName());
    }

    /// <summary>
    /// Control state is written first. It needs m_currentProjectViewer, which Initialiaze has set
    /// by the time the form closes.
    /// </summary>
    public void SaveState(ObjectBindingFormConfigurationSection section)
    {
      SaveControlsState(section);

      section.WindowLocation = Location;
      section.WindowSize = Size;
      section.WindowState = WindowState;

      // FormId is stored both as the form and tab id and as the key of the control element read
      // back in LoadControlsState.
      section.ActiveTabId = FormId;
      section.FormId = FormId;
    }

    public void LoadState(ObjectBindingFormConfigurationSection section)
    {
      if (section != null)
      {
        Location = section.WindowLocation;
        Size = section.WindowSize;
        // WindowState is applied after Location and Size, so a maximised state wins over the saved
        // bounds.
        WindowState = section.WindowState;

        LoadControlsState(section);
      }
    }

    private void LoadControlsState(ObjectBindingFormConfigurationSection section)
    {
      // Splitter positions are looked up by the FormId string. Nothing is restored when no element
      // was saved yet.
      ObjectBindingControlConfigurationElement controlSection = section.Controls[FormId.ToString()];
      if (controlSection != null)
      {
        // Инициализация m_splitContainer
        m_splitContainer.SplitterDistance = controlSection.MainSplitterDistance;

        // The project and library contexts share this one element, so the secondary splitter
        // distance saved from one viewer is applied to the other next time.
        m_currentProjectViewer.SetSplitterDistance(controlSection.SecondarySplitterDistance);
      }
    }

    private void SaveControlsState(ObjectBindingFormConfigurationSection section)
    {
      ObjectBindingControlConfigurationElement controlSettingsSection = section.Controls[FormId.ToString()];

      if (controlSettingsSection == null)
      {
        controlSettingsSection =
          new ObjectBindingControlConfigurationElement()
          {
            ControlId = FormId,
            MainSplitterDistance = m_splitContainer.SplitterDistance,
            SecondarySplitterDistance = m_currentProjectViewer.GetSplitterDistance(),
          };

        // On first save the element is created from the current splitter distances and added under
        // the FormId key.
        section.Controls.Add(controlSettingsSection);
      }
      else
      {
        controlSettingsSection.ControlId = FormId;
        controlSettingsSection.MainSplitterDistance = m_splitContainer.SplitterDistance;
        controlSettingsSection.SecondarySplitterDistance = m_currentProjectViewer.GetSplitterDistance();
        // The existing element is updated in place and then added again under the same key.
        section.Controls.Add(controlSettingsSection);
      }
    }

    #endregion --"Client methods"--

    #region --"Designer Generated Code"--

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Both viewers are disposed explicitly, the hidden one included, before the designer
        // components.
        m_projectViewerControl.Dispose();
        m_librariesViewerControl.Dispose();
        // These bitmaps are created in field initializers and are not designer components, so they
        // are disposed here by hand.
        m_okIcon.Dispose();
        m_errorIcon.Dispose();

        if (components != null)
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    #endregion --"Designer Generated Code"--

    private IContainer components;

    private Panel m_bottomPanel;

    private PictureBox m_hintPathPictureBox;

    /// <summary>
    /// Used as a read-only status line that UpdateUI rewrites in every state.
    /// </summary>
    private TextBox m_hintPath;

    private Label m_bottomLabel;

    private Button m_helpButton;

    private Button m_cancelButton;

    private Button m_OKButton;

    private SplitContainer m_splitContainer;

    private Label m_selectTagLabel;

    private ProjectBrowserControl m_librariesViewerControl;

    /// <summary>
    /// Both viewers sit in Panel1 of the split container. SetCurrentViewer makes only one of them
    /// visible.
    /// </summary>
    private ProjectBrowserControl m_projectViewerControl;

    /// <summary>
    /// InitializeComponent gives this button DialogResult.OK, the same as the OK button, so both
    /// close the dialog with the same result.
    /// </summary>
    private Button m_ClearButton;

    private HelpProvider helpProvider1;

    /// <summary>
    /// Placed in Panel2, which ValidateData expands only when the first selected object is a tag.
    /// </summary>
    private EditHistorySourcesForTagControl m_historySourcesForTagEditor;

    private Label m_selectAttributeLabel;

    /// <summary>
    /// Builds the layout from the form's resources. It also wires the Load, FormClosing and Help
    /// click handlers, and sets OK as the accept button and Cancel as the cancel button.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ralvatix.ObjectModel.HistoricalService.Design.AddAttributeDescriptorLocatorEditorForm));
      this.m_splitContainer = new System.Windows.Forms.SplitContainer();
      this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
      this.m_librariesViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
      this.m_selectTagLabel = new System.Windows.Forms.Label();
      this.m_historySourcesForTagEditor = new Ralvatix.ObjectModel.HistoricalService.Design.EditHistorySourcesForTagControl();
      this.m_selectAttributeLabel = new System.Windows.Forms.Label();
      this.m_bottomPanel = new System.Windows.Forms.Panel();
      this.m_ClearButton = new System.Windows.Forms.Button();
      this.m_hintPathPictureBox = new System.Windows.Forms.PictureBox();
      this.m_hintPath = new System.Windows.Forms.TextBox();
      this.m_bottomLabel = new System.Windows.Forms.Label();
      this.m_helpButton = new System.Windows.Forms.Button();
      this.m_cancelButton = new System.Windows.Forms.Button();
      this.m_OKButton = new System.Windows.Forms.Button();
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      this.m_splitContainer.Panel1.SuspendLayout();
      this.m_splitContainer.Panel2.SuspendLayout();
      this.m_splitContainer.SuspendLayout();
      this.m_bottomPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // m_splitContainer
      // 
      this.m_splitContainer.AccessibleDescription = null;
      this.m_splitContainer.AccessibleName = null;
      resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
      this.m_splitContainer.BackgroundImage = null;
      this.m_splitContainer.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_splitContainer, null);
      this.helpProvider1.SetHelpNavigator(this.m_splitContainer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_splitContainer, null);
      this.m_splitContainer.Name = "m_splitContainer";
      // 
      // m_splitContainer.Panel1
      // 
      this.m_splitContainer.Panel1.AccessibleDescription = null;
      this.m_splitContainer.Panel1.AccessibleName = null;
      resources.ApplyResources(this.m_splitContainer.Panel1, "m_splitContainer.Panel1");
      this.m_splitContainer.Panel1.BackgroundImage = null;
      this.m_splitContainer.Panel1.Controls.Add(this.m_projectViewerControl);
      this.m_splitContainer.Panel1.Controls.Add(this.m_librariesViewerControl);
      this.m_splitContainer.Panel1.Controls.Add(this.m_selectTagLabel);
      this.m_splitContainer.Panel1.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_splitContainer.Panel1, null);
      this.helpProvider1.SetHelpNavigator(this.m_splitContainer.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel1.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_splitContainer.Panel1, null);
      this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel1, ((bool)(resources.GetObject("m_splitContainer.Panel1.ShowHelp"))));
      // 
      // m_splitContainer.Panel2
      // 
      this.m_splitContainer.Panel2.AccessibleDescription = null;
      this.m_splitContainer.Panel2.AccessibleName = null;
      resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
      this.m_splitContainer.Panel2.BackgroundImage = null;
      this.m_splitContainer.Panel2.Controls.Add(this.m_historySourcesForTagEditor);
      this.m_splitContainer.Panel2.Controls.Add(this.m_selectAttributeLabel);
      this.m_splitContainer.Panel2.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_splitContainer.Panel2, null);
      this.helpProvider1.SetHelpNavigator(this.m_splitContainer.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel2.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_splitContainer.Panel2, null);
      this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel2, ((bool)(resources.GetObject("m_splitContainer.Panel2.ShowHelp"))));
      this.helpProvider1.SetShowHelp(this.m_splitContainer, ((bool)(resources.GetObject("m_splitContainer.ShowHelp"))));
      // 
      // m_projectViewerControl
      // 
      this.m_projectViewerControl.AccessibleDescription = null;
      this.m_projectViewerControl.AccessibleName = null;
      resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
      this.m_projectViewerControl.BackgroundImage = null;
      this.m_projectViewerControl.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_projectViewerControl, null);
      this.helpProvider1.SetHelpNavigator(this.m_projectViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_projectViewerControl.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_projectViewerControl, null);
      this.m_projectViewerControl.HideList = false;
      this.m_projectViewerControl.MultiSelect = true;
      this.m_projectViewerControl.Name = "m_projectViewerControl";
      this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
      this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
      this.m_projectViewerControl.SelectedNode = null;
      this.helpProvider1.SetShowHelp(this.m_projectViewerControl, ((bool)(resources.GetObject("m_projectViewerControl.ShowHelp"))));
      // 
      // m_librariesViewerControl
      // 
      this.m_librariesViewerControl.AccessibleDescription = null;
      this.m_librariesViewerControl.AccessibleName = null;
      resources.ApplyResources(this.m_librariesViewerControl, "m_librariesViewerControl");
      this.m_librariesViewerControl.BackgroundImage = null;
      this.m_librariesViewerControl.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_librariesViewerControl, null);
      this.helpProvider1.SetHelpNavigator(this.m_librariesViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_librariesViewerControl.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_librariesViewerControl, null);
      this.m_librariesViewerControl.HideList = false;
      this.m_librariesViewerControl.MultiSelect = true;
      this.m_librariesViewerControl.Name = "m_librariesViewerControl";
      this.m_librariesViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
      this.m_librariesViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Library;
      this.m_librariesViewerControl.SelectedNode = null;
      this.helpProvider1.SetShowHelp(this.m_librariesViewerControl, ((bool)(resources.GetObject("m_librariesViewerControl.ShowHelp"))));
      // 
      // m_selectTagLabel
      // 
      this.m_selectTagLabel.AccessibleDescription = null;
      this.m_selectTagLabel.AccessibleName = null;
      resources.ApplyResources(this.m_selectTagLabel, "m_selectTagLabel");
      this.m_selectTagLabel.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_selectTagLabel, null);
      this.helpProvider1.SetHelpNavigator(this.m_selectTagLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectTagLabel.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_selectTagLabel, null);
      this.m_selectTagLabel.Name = "m_selectTagLabel";
      this.helpProvider1.SetShowHelp(this.m_selectTagLabel, ((bool)(resources.GetObject("m_selectTagLabel.ShowHelp"))));
      // 
      // m_historySourcesForTagEditor
      // 
      this.m_historySourcesForTagEditor.AccessibleDescription = null;
      this.m_historySourcesForTagEditor.AccessibleName = null;
      resources.ApplyResources(this.m_historySourcesForTagEditor, "m_historySourcesForTagEditor");
      this.m_historySourcesForTagEditor.BackgroundImage = null;
      this.m_historySourcesForTagEditor.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_historySourcesForTagEditor, null);
      this.helpProvider1.SetHelpNavigator(this.m_historySourcesForTagEditor, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historySourcesForTagEditor.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_historySourcesForTagEditor, null);
      this.m_historySourcesForTagEditor.Name = "m_historySourcesForTagEditor";
      this.helpProvider1.SetShowHelp(this.m_historySourcesForTagEditor, ((bool)(resources.GetObject("m_historySourcesForTagEditor.ShowHelp"))));
      // 
      // m_selectAttributeLabel
      // 
      this.m_selectAttributeLabel.AccessibleDescription = null;
      this.m_selectAttributeLabel.AccessibleName = null;
      resources.ApplyResources(this.m_selectAttributeLabel, "m_selectAttributeLabel");
      this.m_selectAttributeLabel.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_selectAttributeLabel, null);
      this.helpProvider1.SetHelpNavigator(this.m_selectAttributeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectAttributeLabel.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_selectAttributeLabel, null);
      this.m_selectAttributeLabel.Name = "m_selectAttributeLabel";
      this.helpProvider1.SetShowHelp(this.m_selectAttributeLabel, ((bool)(resources.GetObject("m_selectAttributeLabel.ShowHelp"))));
      // 
      // m_bottomPanel
      // 
      this.m_bottomPanel.AccessibleDescription = null;
      this.m_bottomPanel.AccessibleName = null;
      resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
      this.m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
      this.m_bottomPanel.BackgroundImage = null;
      this.m_bottomPanel.Controls.Add(this.m_ClearButton);
      this.m_bottomPanel.Controls.Add(this.m_hintPathPictureBox);
      this.m_bottomPanel.Controls.Add(this.m_hintPath);
      this.m_bottomPanel.Controls.Add(this.m_bottomLabel);
      this.m_bottomPanel.Controls.Add(this.m_helpButton);
      this.m_bottomPanel.Controls.Add(this.m_cancelButton);
      this.m_bottomPanel.Controls.Add(this.m_OKButton);
      this.m_bottomPanel.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_bottomPanel, null);
      this.helpProvider1.SetHelpNavigator(this.m_bottomPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomPanel.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_bottomPanel, null);
      this.m_bottomPanel.Name = "m_bottomPanel";
      this.helpProvider1.SetShowHelp(this.m_bottomPanel, ((bool)(resources.GetObject("m_bottomPanel.ShowHelp"))));
      // 
      // m_ClearButton
      // 
      this.m_ClearButton.AccessibleDescription = null;
      this.m_ClearButton.AccessibleName = null;
      resources.ApplyResources(this.m_ClearButton, "m_ClearButton");
      this.m_ClearButton.BackgroundImage = null;
      this.m_ClearButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_ClearButton.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_ClearButton, null);
      this.helpProvider1.SetHelpNavigator(this.m_ClearButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_ClearButton.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_ClearButton, null);
      this.m_ClearButton.Name = "m_ClearButton";
      this.helpProvider1.SetShowHelp(this.m_ClearButton, ((bool)(resources.GetObject("m_ClearButton.ShowHelp"))));
      // 
      // m_hintPathPictureBox
      // 
      this.m_hintPathPictureBox.AccessibleDescription = null;
      this.m_hintPathPictureBox.AccessibleName = null;
      resources.ApplyResources(this.m_hintPathPictureBox, "m_hintPathPictureBox");
      this.m_hintPathPictureBox.BackgroundImage = null;
      this.m_hintPathPictureBox.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_hintPathPictureBox, null);
      this.helpProvider1.SetHelpNavigator(this.m_hintPathPictureBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPathPictureBox.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_hintPathPictureBox, null);
      this.m_hintPathPictureBox.ImageLocation = null;
      this.m_hintPathPictureBox.Name = "m_hintPathPictureBox";
      this.helpProvider1.SetShowHelp(this.m_hintPathPictureBox, ((bool)(resources.GetObject("m_hintPathPictureBox.ShowHelp"))));
      this.m_hintPathPictureBox.TabStop = false;
      // 
      // m_hintPath
      // 
      this.m_hintPath.AccessibleDescription = null;
      this.m_hintPath.AccessibleName = null;
      resources.ApplyResources(this.m_hintPath, "m_hintPath");
      this.m_hintPath.BackgroundImage = null;
      this.m_hintPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.m_hintPath.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_hintPath, null);
      this.helpProvider1.SetHelpNavigator(this.m_hintPath, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPath.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_hintPath, null);
      this.m_hintPath.Name = "m_hintPath";
      this.m_hintPath.ReadOnly = true;
      this.helpProvider1.SetShowHelp(this.m_hintPath, ((bool)(resources.GetObject("m_hintPath.ShowHelp"))));
      // 
      // m_bottomLabel
      // 
      this.m_bottomLabel.AccessibleDescription = null;
      this.m_bottomLabel.AccessibleName = null;
      resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
      this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_bottomLabel.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_bottomLabel, null);
      this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_bottomLabel, null);
      this.m_bottomLabel.Name = "m_bottomLabel";
      this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
      // 
      // m_helpButton
      // 
      this.m_helpButton.AccessibleDescription = null;
      this.m_helpButton.AccessibleName = null;
      resources.ApplyResources(this.m_helpButton, "m_helpButton");
      this.m_helpButton.BackgroundImage = null;
      this.m_helpButton.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_helpButton, null);
      this.helpProvider1.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_helpButton, null);
      this.m_helpButton.Name = "m_helpButton";
      this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
      this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
      // 
      // m_cancelButton
      // 
      this.m_cancelButton.AccessibleDescription = null;
      this.m_cancelButton.AccessibleName = null;
      resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
      this.m_cancelButton.BackgroundImage = null;
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
      this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_cancelButton, null);
      this.m_cancelButton.Name = "m_cancelButton";
      this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
      // 
      // m_OKButton
      // 
      this.m_OKButton.AccessibleDescription = null;
      this.m_OKButton.AccessibleName = null;
      resources.ApplyResources(this.m_OKButton, "m_OKButton");
      this.m_OKButton.BackgroundImage = null;
      this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_OKButton.Font = null;
      this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
      this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this.m_OKButton, null);
      this.m_OKButton.Name = "m_OKButton";
      this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
      // 
      // helpProvider1
      // 
      this.helpProvider1.HelpNamespace = null;
      // 
      // AddAttributeDescriptorLocatorEditorForm
      // 
      this.AcceptButton = this.m_OKButton;
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.CancelButton = this.m_cancelButton;
      this.Controls.Add(this.m_splitContainer);
      this.Controls.Add(this.m_bottomPanel);
      this.Font = null;
      this.helpProvider1.SetHelpKeyword(this, null);
      this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
      this.helpProvider1.SetHelpString(this, null);
      this.MinimizeBox = false;
      this.Name = "AddAttributeDescriptorLocatorEditorForm";
      this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.Load += new System.EventHandler(this.OnLoad);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
      this.m_splitContainer.Panel1.ResumeLayout(false);
      this.m_splitContainer.Panel2.ResumeLayout(false);
      this.m_splitContainer.ResumeLayout(false);
      this.m_bottomPanel.ResumeLayout(false);
      this.m_bottomPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
