/*
 * Opens a docked editor window for the alarm condition types of the object whose property is being
 * edited in a property grid. EditValue finds the property owner and reuses or replaces any window
 * the shell already has for that owner. It then builds an
 * AlarmConditionTypeCollectionEditorControl bound to the owner, which is a TagDescriptor or a
 * TagDescriptorType, and shows it through the owner's view controller. The window is shown without
 * waiting, so EditValue returns the incoming value unchanged. GetEditStyle reports Modal, so the
 * grid offers the button that calls EditValue.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ViewControllers;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    /// <summary>
    /// Provides an editor that allows editing SubConditions with the IDE.
    /// </summary>
    public class AlarmConditionTypeCollectionEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object propertyOwner = TypeDescriptorContextHelpers.GetPropertyOwner(context);

            // Check if a window is already open.
            IWnd runningWnd = Shell.Instance.GetWnd(propertyOwner);
            if (runningWnd != null)
            {
                // A window is reused only when its first child is this editor control. A window
                // showing anything else for the same owner is closed, and a new editor window
                // replaces it.
                if (runningWnd.Control.Controls[0].GetType() == typeof(AlarmConditionTypeCollectionEditorControl))
                {
                    runningWnd.Activate();
                    return value;
                }

                runningWnd.Close();
            }
            
            AlarmConditionTypeCollectionEditorControl control = new AlarmConditionTypeCollectionEditorControl();
            TagDescriptor tagDescriptor = propertyOwner as TagDescriptor;
            TagDescriptorType tagDescriptorType = propertyOwner as TagDescriptorType;

            // If the owner is neither type, the control is shown with neither property set.
            if (tagDescriptor != null)
            {
                control.TagDescriptor = tagDescriptor;
            }
            else if (tagDescriptorType != null)
            {
                control.TagDescriptorType = tagDescriptorType;
            }

            control.Dock = DockStyle.Fill;

            // The cast throws if the owner's view controller is a different type. The using block
            // disposes the controller once the window has been created and shown.
            using (ProjectItemBoundObjectViewController viewController = (ProjectItemBoundObjectViewController)ViewController.GetViewController(propertyOwner))
            {
                IWnd wnd = viewController.CreateWindow(propertyOwner, control, control);
                wnd.Icon = (Image)LR.GetIcon("Tag.ico").ToBitmap();
                wnd.Show();
            }

            return value;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
