/*
 * Opens a tool window that edits the attribute descriptors of the object that owns the edited
 * property, instead of changing the value in place. EditValue reuses an editor window already open
 * for that object. Otherwise it closes whatever window the shell holds for the object and builds a
 * new editor control bound to a TagDescriptor or TagDescriptorType. Both return paths hand back
 * the value that was passed in, because edits go through the control.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.BindingTemplates;

namespace Ralvatix.ObjectModel.AttributeManaging.Design
{
    public class AttributeDescriptorCollectionEditor : UITypeEditor
    {
        public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
        {
            object component = TypeDescriptorContextHelpers.GetPropertyOwner( context );

            IWnd wnd = Shell.Instance.GetWnd( component );
            if(wnd != null)
            {
                // Only the first child of the window's control is checked, so that control must
                // have at least one child. A matching type means the editor is already open and is
                // only brought forward.
                if(wnd.Control.Controls[0].GetType() == typeof( AttributeDescriptorCollectionEditorControl ))
                {
                    wnd.Activate();
                    return value;
                }
                // A window showing other content for this object is closed so the new editor can
                // replace it.
                wnd.Close();
            }

            AttributeDescriptorCollectionEditorControl editorControl = new AttributeDescriptorCollectionEditorControl();
            TagDescriptor owner1 = component as TagDescriptor;
            TagDescriptorType tagTypeowner = component as TagDescriptorType;

            // An owner of neither type leaves both properties unset on the control.
            if(owner1 != null)
            {
                editorControl.TagDescriptor = owner1;
            }
            else if(tagTypeowner != null)
            {
                editorControl.TagDescriptorType = tagTypeowner;
            }           

            editorControl.Dock = DockStyle.Fill;

            // The explicit cast requires the component's view controller to be a
            // ProjectItemBoundObjectViewController; the using block disposes the controller right
            // after Show returns.
            using(ProjectItemBoundObjectViewController controller = (ProjectItemBoundObjectViewController)ViewController.GetViewController( component ))
            {
                IWnd wnd1 = controller.CreateWindow( component, editorControl, editorControl );
                wnd1.Icon = Ralvatix.ObjectModel.Resources.LR.GetIcon("Tag.ico").ToBitmap();
                wnd1.Show();
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle( System.ComponentModel.ITypeDescriptorContext context )
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
