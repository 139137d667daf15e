/*
 * Provides the shell's page in the global configuration: its name, icon, an editor control,
 * validation, and a fixed help topic. Validation always passes and ApplyChanges does nothing. The
 * dirty flag is static, so every instance shares one flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.InterfaceProvider.Settings
{
    [Serializable, GlobalConfigurationMaker("InterfaceProvider")]
    public class ShellSettingsGroup : IConfigurationItem, IDirtyState, IHelpAvailable, IPropertySheet
    {
        private Control _sectionConfigurationControl;
        /// <summary>
        /// Static and shared; the explicit IDirtyState.IsDirty reads and writes this same field.
        /// </summary>
        private static bool _isDirty;
        private const string HelpTopicId = "Mnema_editor_settings";
        public static bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public static ShellSettingsGroup Create()
        {
            return new ShellSettingsGroup();
        }

        public string FullName => Strings.ShellSettingsGroup_FullPath;
        public Icon Icon => LR.GetIcon("Window.ico");

        /// <summary>
        /// Each call creates a new control and replaces the remembered one, and ShowHelp uses the
        /// most recent.
        /// </summary>
        public Control CreateEditor()
        {
            _sectionConfigurationControl = new ShellSettingsControl();
            return _sectionConfigurationControl;
        }

        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }

        public void ApplyChanges()
        {
        }

        bool IDirtyState.IsDirty
        {
            get => IsDirty;
            set => IsDirty = value;
        }

        public bool IsHelpAvailable => true;

        /// <summary>
        /// If CreateEditor has not run yet, the help call receives null as its control.
        /// </summary>
        public void ShowHelp() 
        {
            HelpUtilities.ShowTopic(_sectionConfigurationControl, HelpTopicId);
        }
    }
}
