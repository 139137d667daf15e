/*
 * Shows a modal property-sheet dialog for editing the access settings of one security object's
 * children, and writes the edits back only when the user confirms with OK. It builds one page for
 * each action name of each child type. All pages share one collection builder, seeded from the
 * object's current security objects, and one child-protection observer. After OK, it checks the
 * pages for a request to reset child protection and asks the user to confirm. Any confirmed reset
 * runs before the builder's result replaces the object's collection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security.Design
{
    public class SecurityObjectsForTypeEditor
    {
        private const string HelpTopicId         = "ObjectAccessSettingsWindow";

        private readonly ProjectSecuritySettings m_securitySettings;
        private readonly ISecurityObject         m_securityObject;

        /// <summary>
        /// Set through UndoMessage; when null or empty, Show uses the default
        /// security-settings-changed message instead.
        /// </summary>
        private string m_undoMesage;

        public SecurityObjectsForTypeEditor(ProjectSecuritySettings securitySettings, ISecurityObject securityObjects)
        {
            m_securitySettings = securitySettings;
            m_securityObject = securityObjects;
        }

        public string UndoMessage
        {
            set { m_undoMesage = value; }
        }

        /// <summary>
        /// Set UndoMessage before calling this if a custom undo text is wanted. The helpTopicId
        /// argument is passed to every page editor.
        /// </summary>
        public void Show(bool isReadOnly, string helpTopicId)
        {
            using (PropertySheetsDialog propsSheetsDialog = new PropertySheetsDialog(isReadOnly))
            {
                // One image is added per page, in page order, so each image's index equals its
                // page's index in the tree.
                using (ImageList imageList = new ImageList())
                {
                    propsSheetsDialog.Icon = LR.GetIcon("locked.ico");

                    propsSheetsDialog.Text = Strings.AccessSettings;

                    propsSheetsDialog.Width = 850;

                    propsSheetsDialog.UndoPolicy = UndoPolicy.Current;

                    if (String.IsNullOrEmpty(m_undoMesage))
                        propsSheetsDialog.UndoMessage = Strings.SecuritySettingsChanged;
                    else
                        propsSheetsDialog.UndoMessage = m_undoMesage;

                    imageList.ColorDepth = ColorDepth.Depth24Bit;
                    imageList.ImageSize = new Size(16, 16);
                    propsSheetsDialog.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;

                    // Every page edits this one builder, so changes from all pages gather in a
                    // single collection that is assigned only after OK.
                    SecurityObjectCollectionBuilder builder = new SecurityObjectCollectionBuilder(m_securityObject.SecurityObjects);

                    // Для каждого вида SecurityObject текущего типа создаем PropertySheet
                    int sheetPageIndex = 0;
                    // A single instance is handed to every page editor.
                    var childProtectedObserver = new ChildProtectedObserver(true);

                    foreach (Type childType in m_securityObject.GetChildTypes())
                    {
                        foreach (string actionName in ProtectedTypesMap.Instance.GetActionNames(childType))
                        {
                            imageList.Images.Add(ProtectedTypesMap.Instance.GetIcon(actionName));

                            string pageName = ProtectedTypesMap.Instance.GetDisplayName(actionName);

                            var securityObjectEditor = new SecurityObjectEditor(actionName, builder, m_securitySettings, childProtectedObserver, isReadOnly);
                            securityObjectEditor.Dock = DockStyle.Fill;

                            securityObjectEditor.HelpId = helpTopicId;
                            
                            // The index grows by one per page; for example, child types with two
                            // actions and one action give pages 0, 1 and 2.
                            propsSheetsDialog.PropertySheetContainerControl.PropertySheets.Add(securityObjectEditor, pageName, sheetPageIndex++);
                        }
                    }

                    if (propsSheetsDialog.ShowDialog() == DialogResult.OK)
                    {
                        bool resetChildProtection = false;

                        // Each page's reset request is asked about in turn. Answering No moves on
                        // to the next requesting page, so the question can appear several times;
                        // the first Yes ends the scan.
                        foreach (SecurityObjectEditor securityObjectEditor in propsSheetsDialog.PropertySheetContainerControl.PropertySheets)
                        {
                            if (securityObjectEditor.IsResetChildProtection)
                            {
                                if (MessageBox.Show(Strings.QuestionToResetChildProtection, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(propsSheetsDialog)) == DialogResult.Yes)
                                {
                                    resetChildProtection = true;
                                    break;
                                }
                            }
                        }

                        // The reset runs before the new collection is assigned, and only after an
                        // explicit Yes.
                        if (resetChildProtection)
                            m_securityObject.ResetChildSecurityObjects();

                        m_securityObject.SecurityObjects = builder.ToSecurityObjectCollection();
                    }
                }
            }
        }
    }
}
