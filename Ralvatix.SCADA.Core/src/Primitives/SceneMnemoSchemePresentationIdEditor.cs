/*
 * Provides a modal property-grid editor that lets the user choose a mnemoscheme presentation to
 * embed in a Scene. It resolves the Scene that owns the edited property and finds the presentation
 * its current locator points to, so the picker dialog opens with it preselected. On OK it stores a
 * new PresentationLocator on the scene. The value passed in is returned as is.
 */
using System;
using System.Drawing.Design;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.SCADA.Core.Mnemoschemes;

namespace Ralvatix.SCADA.Core.Primitives
{
    public class SceneMnemoSchemePresentationIdEditor : LocatorEditor
    {
        private Scene m_scene;

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // m_scene is reassigned on every call from the grid context's property owner, and a
            // null owner makes the editor return null.
            m_scene = (Scene)Tools.PropertyGridCustomize.TypeDescriptorContextHelpers.GetPropertyOwner(context);
            if (m_scene == null)
            {
                return null;
            }

            // Without an owner object there is no tree node to search from or to build a path
            // against, so the value is returned untouched and no dialog is shown.
            if (m_scene.BaseOwnerObject == null)
            {
                return value;
            }

            Presentation r = null;
            // Resolves the currently embedded presentation so the dialog opens with it
            // preselected; stays null when no locator exists.
            if (m_scene.EmbeddedMnemoschemeLocator != null)
            {
                r = (Presentation)m_scene.EmbeddedMnemoschemeLocator.Find(m_scene.BaseOwnerObject.Owner.Owner);
            }

            using (var dlg = new ObjectModel.Trees.Design.PeekProjectElementForm())
            {
                // This node is both the root used to resolve the current locator and the base for
                // the path type of the new one; a library node limits picking to the library.
                var srvNode = (ObjectModel.Trees.ObjectTreeNode)m_scene.BaseOwnerObject.Owner.Owner;

                dlg.IsMultySelect = false;
                dlg.Text = Core.Resources.Strings.SelectMnemoschemePresentation;
                dlg.CurrentPeekStyle = srvNode is ObjectModel.Trees.TaggedObjectLibraryTreeNode
                                       ? ObjectModel.Trees.Design.PeekStyle.PeekFromLibrary
                                       : ObjectModel.Trees.Design.PeekStyle.PeekFromProject;

                dlg.TypeToSelect = typeof(MnemoSchemePresentation);
                dlg.SelectedItem = r;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Casting the selection or walking r.Owner.Owner can throw; the exception is
                    // only logged as a warning and the scene keeps its previous locator.
                    try
                    {
                        r = (Presentation)dlg.SelectedItem;
                        var pathType = srvNode.GetPreferredPathType((ObjectModel.Trees.ObjectTreeNode)r.Owner.Owner);
                        m_scene.EmbeddedMnemoschemeLocator = PresentationLocator.Create(r, m_scene.BaseOwnerObject.Owner, pathType);
                    }
                    catch (Exception ex)
                    {

                        Ralvatix.Tools.Logging.Log.TraceWarning(ObjectModel.ObjectModelLog.Trace, ex, null);
                    }
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
