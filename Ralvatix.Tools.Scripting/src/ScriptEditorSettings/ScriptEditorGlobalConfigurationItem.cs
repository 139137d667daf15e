/*
 * Holds the script editor's settings, which are a font, four display switches and an array of user
 * templates, as a binary-serializable configuration item. Create loads the per-user copy under a
 * named file lock, or uses constructor defaults, and then merges in the global templates read by
 * GetGlobalConfigurationItem, with a user template replacing a global one that has the same Group
 * and Name. ApplyChanges does the reverse before saving: it drops user templates identical to
 * global ones, saves under the same lock, and puts the full list back. Every property setter marks
 * the item dirty, and IsDirty is reset after the merge in Create and after each save.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.Tools.Scripting.ScriptEditorSettings.TemplateEditor;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Scripting.ScriptEditorSettings
{
    /// <summary>
    /// Global configuration item for script editor
    /// </summary>
    [Serializable]
    [GlobalConfigurationMaker("DevEnv")]
    public class ScriptEditorGlobalConfigurationItem : IConfigurationItem, IDirtyState, IHelpAvailable, IDisposable
    {
        #region Fields

        /// <summary>
        /// Global editor font 
        /// </summary>
        private Font m_editorFont;
        /// <summary>
        /// User defined templates
        /// </summary>
        private UserExpressionsTemplate[] m_templates;
        /// <summary>
        /// Show breakpoints
        /// </summary>
        private bool m_breakpoints;
        /// <summary>
        /// Show code indentation
        /// </summary>
        private bool m_showIntent;
        /// <summary>
        /// Show line numbers
        /// </summary>
        private bool m_showLineNumbers;
        /// <summary>
        /// Show Folding
        /// </summary>
        private bool m_showFolding;
        /// <summary>
        /// Dirty state property
        /// </summary>
        [NonSerialized]
        private bool m_isDirty;
        [NonSerialized]
        private const string HelpTopicId = "Script_editor_settings";
        
        [NonSerialized]
        private Control _sectionConfigurationControl;
        
        #endregion
        
        #region Constructors and destructor
        /// <summary>
        /// Default constructor. Initializes class members
        /// </summary>
        public ScriptEditorGlobalConfigurationItem() 
        {
            // These defaults apply only when Create finds no saved per-user settings.
            m_editorFont = FontHelper.CreateFont("Tahoma", 10.0f, FontStyle.Regular);
            // Starts as an empty array rather than null so the foreach loops in Create and
            // ApplyChanges can run on a fresh item.
            m_templates = new UserExpressionsTemplate[0];
            m_showIntent = true;
            m_showLineNumbers = true;
            m_breakpoints = true;
            m_showFolding = true;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Editor font
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_ScriptEditorTextFont")]
        [LDescription("Description_ScriptEditorTextFont")]
        [TypeConverter(typeof(LFontConverter))]
        public Font EditorFont
        {
            get { return m_editorFont; }
            set
            {
                m_editorFont = value;
                // The font is not disposed here when it is replaced; Dispose only releases the
                // font that is current at that time.
                IsDirty = true;
            }
        }

        /// <summary>
        /// Breakpoints
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_ScriptEditorBreakpoints")]
        [LDescription("Description_ScriptEditorBreakpoints")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool ShowBreakpoints
        {
            get { return m_breakpoints; }
            set
            {
                m_breakpoints = value;
                IsDirty = true;
            }
        } 
        
        /// <summary>
        /// Code indentation
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_ScriptEditorShowIntent")]
        [LDescription("Description_ScriptEditorShowIntent")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool ShowIntent
        {
            get { return m_showIntent; }
            set
            {
                m_showIntent = value;
                IsDirty = true;
            }
        } 

        /// <summary>
        /// Edit fodling
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_ScriptEditorShowFolding")]
        [LDescription("Description_ScriptEditorShowFolding")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool ShowFolding
        {
            get { return m_showFolding; }
            set
            {
                m_showFolding = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Line numbers
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_ScriptEditorShowLineNumbers")]
        [LDescription("Description_ScriptEditorShowLineNumbers")]
        [TypeConverter(typeof(LBooleanConverter))]
        public bool ShowLineNumbers
        {
            get { return m_showLineNumbers; }
            set
            {
                m_showLineNumbers = value;
                IsDirty = true;
            }
        } 

        /// <summary>
        /// Gets or sets user-defined code snippets and templates
        /// </summary>
        [LCategory("General")]
        [LDisplayName("Property_ScriptEditorUserTemplates")]
        [LDescription("Description_ScriptEditorUserTemplates")]
        [TypeConverter(typeof(UserTemplatesArrayConverter))]
        [Editor(typeof(UserTemplatesTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public UserExpressionsTemplate[] UserTemplates
        {
            get { return m_templates; }
            set
            {
                // A null value leaves the old array in place but still sets the dirty flag.
                if (value != null)
                    m_templates = value;
                IsDirty = true;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Finds and loads global configuration item for the script editor in the current settings folder
        /// </summary>
        /// <returns>ScriptEditorGlobalConfigurationItem, or null if the global configuration not found</returns>
        public static ScriptEditorGlobalConfigurationItem GetGlobalConfigurationItem() 
        {
            ScriptEditorGlobalConfigurationItem tmpItem = null;
            // Builds GlobalSettingsPath\Templates\<Language>\Ralvatix.Tools.Scripting.dll.config,
            // so each UI language has its own global templates file.
            string templatesFile = PathUtilities.Combine(
                HostConfiguration.Instance.GlobalSettingsPath,
                "Templates",
                HostConfiguration.Instance.Language,
                "Ralvatix.Tools.Scripting.dll.config"
                );

            // Returns null when the file is missing, and also when opening, deserializing or
            // casting fails, since those exceptions are only logged as warnings.
            if (File.Exists(templatesFile))
            {
                try
                {
                    using (FileStream sr = new FileStream(templatesFile, FileMode.Open, FileAccess.Read))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();

                        tmpItem = (ScriptEditorGlobalConfigurationItem)formatter.Deserialize(sr);
                    }
                }
                catch (Exception exception)
                {
                    Log.TraceWarning(Log.System, exception);
                }
            }
            return tmpItem;
        }
        /// <summary>
        /// Creates new global configuration item
        /// </summary>
        /// <returns>ScriptEditorGlobalConfigurationItem object</returns>
        public static ScriptEditorGlobalConfigurationItem Create()
        {
            ScriptEditorGlobalConfigurationItem retItem;

            // The same lock name is used for the save in ApplyChanges, so a load and a save of the
            // private settings cannot overlap.
            using (FileSync lockObject = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
                retItem =
                    (ScriptEditorGlobalConfigurationItem)SerializationUtilities.LoadPrivateSettingsLocal(Path.Combine("Settings", "Ralvatix.Tools.Scripting.dll.config"));

            // Falls back to constructor defaults when no per-user settings were saved.
            if (retItem == null)
                retItem = new ScriptEditorGlobalConfigurationItem();
            ScriptEditorGlobalConfigurationItem globalItem = GetGlobalConfigurationItem();
            if (globalItem != null)
            {
                // Keys are Group and Name joined with no separator, so a group "ab" with name "c"
                // and a group "a" with name "bc" both map to "abc" and share one entry.
                var tmpSortedList = new System.Collections.Generic.SortedList<string, UserExpressionsTemplate>();
                foreach (UserExpressionsTemplate template in globalItem.UserTemplates)
                {
                    // The indexer overwrites, so among global templates with the same key the last
                    // one in the array is kept.
                    tmpSortedList[template.Group + template.Name] = template;
                }
                foreach (UserExpressionsTemplate template in retItem.UserTemplates)
                {
                    // A user template replaces the global one with the same key; the merged array
                    // comes out ordered by key, not in file order.
                    if (tmpSortedList.ContainsKey(template.Group + template.Name))
                        tmpSortedList.Remove(template.Group + template.Name);
                    tmpSortedList.Add(template.Group + template.Name, template);
                }
                var tmpArray = new System.Collections.Generic.List<UserExpressionsTemplate>(tmpSortedList.Values);
                // The setter marks the item dirty, so the flag is cleared on the next line because
                // merging is not a user change.
                retItem.UserTemplates = tmpArray.ToArray();
                retItem.IsDirty = false;
                // Only the global item's font is released; its templates are now referenced by
                // retItem.
                globalItem.Dispose();
            }
            return retItem;
        }

        /// <summary>
        /// Disposes global editor font
        /// </summary>
        public void Dispose()
        {
            if (m_editorFont != null)
                m_editorFont.Dispose();
        }

        #endregion

        #region IConfigurationItem Members
        /// <summary>
        /// Gets configuration item full name
        /// </summary>
        [Browsable(false)]
        public string FullName
        {
            get { return Strings.ScriptEditorSettingsGroup_path; }
        }

        /// <summary>
        /// Gets configuration item icon
        /// </summary>
        [Browsable(false)]
        public Icon Icon
        {
            get { return LR.GetIcon("ScriptType.ico"); }
        }
        /// <summary>
        /// Creates a configuration editor control
        /// </summary>
        /// <returns>DefaultConfigurationEditorControl control</returns>
        public Control CreateEditor()
        {
            // The control is kept so ShowHelp can pass it as the owner of the help topic.
            _sectionConfigurationControl = new DefaultConfigurationEditorControl(this);
            return _sectionConfigurationControl;
        }

        /// <summary>
        /// Validates current property values and generates validation message
        /// </summary>
        /// <param name="message">Contains user prompt if configuration item is invalid</param>
        /// <returns>True if configuration item is valid; false otherwise</returns>
        public bool Validate(out string message)
        {
            // Every set of values is accepted, so the message is always empty.
            message = String.Empty;
            return true;
        }

        /// <summary>
        /// Called to apply the changes 
        /// </summary>
        public void ApplyChanges()
        {
            // Keeps the full merged list so it can be restored after the trimmed list is saved.
            UserExpressionsTemplate[] tmpTemplates = UserTemplates;
            ScriptEditorGlobalConfigurationItem globalItem = GetGlobalConfigurationItem();
            if (globalItem != null)
            {
                var tmpSortedList = new System.Collections.Generic.SortedList<string, UserExpressionsTemplate>();
                foreach (UserExpressionsTemplate template in UserTemplates)
                {
                    // Here the key joins Group, Name, Description and Text. Add throws if two user
                    // templates match in all four fields.
                    tmpSortedList.Add(template.Group + template.Name + template.Description + template.Text, template);
                }
                foreach (UserExpressionsTemplate template in globalItem.UserTemplates)
                {
                    string key = template.Group + template.Name+template.Description+template.Text ;
                    // Only user templates that exactly match a global one in all four fields are
                    // dropped; a global template that the user edited is saved as a user template.
                    if (tmpSortedList.ContainsKey(key))
                        tmpSortedList.Remove(key);
                }
                var tmpArray = new System.Collections.Generic.List<UserExpressionsTemplate>(tmpSortedList.Values);
                // Swaps in the trimmed list so that only templates the global file lacks are
                // serialized below.
                UserTemplates = tmpArray.ToArray();
                globalItem.Dispose();
            }
            using (FileSync lockObject = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
                SerializationUtilities.SavePrivateSettingsLocal(this, Path.Combine("Settings", "Ralvatix.Tools.Scripting.dll.config"));
            // Restores the merged list so the editor still shows the global templates, then clears
            // the dirty flag that this setter raised.
            UserTemplates = tmpTemplates;
            IsDirty = false;
        }

        #region Serializetion ignored members
        /// <summary>
        /// Gets\sets Dirty flag
        /// </summary>
        [Browsable(false)]
        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        /// <summary>
        /// Gets setting is a help available
        /// </summary>
        [Browsable(false)]
        public bool IsHelpAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Shows the help topic of the script editor settings
        /// </summary>
        public void ShowHelp()
        {
            // Uses the control last made by CreateEditor as the owner of the help topic.
            HelpUtilities.ShowTopic(_sectionConfigurationControl, HelpTopicId);
        }
        

        #endregion
        #endregion          
    }
}
