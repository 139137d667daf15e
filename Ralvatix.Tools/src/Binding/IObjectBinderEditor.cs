/*
 * Contract for a Windows Forms editor of an object binder: it exposes its control, icon and hint
 * path, creates a binder through a dialog result, raises an event when the hint path changes, and
 * saves or loads its state as a configuration element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Binding
{
    public interface IObjectBinderEditor
    {
        Guid Id { get; }
        string HintPath { get; }
        Type ObjectBinderType { get; set; }
        Type ValidLocatorContextType { get; }
        ObjectBinder Binder { get; set; }
        object Context { get; set; }
        Bitmap BinderIcon { get; }
        bool IsReadOnly { get; set; }
        Control Control { get; }
        DialogResult CreateBinder();
        void Initialize();
        event PropertyChangedEventHandler HintPathChanged;
        void SaveState();
        ConfigurationElementWithCachedProperties GetConfigurationElement();
        void LoadConfigurationElement(ConfigurationElementWithCachedProperties element);
    }
}
