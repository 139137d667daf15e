/*
 * Builds the web description of a desktop on the owner's worker thread. The desktop is picked by
 * identifier across all project items, or from the user's permissions when the identifier is
 * empty. Its region tree is then walked into nested DesktopRegionInfo objects, and the title, size
 * and identifiers are filled in. A region that points at a presentation with a known web type code
 * gets a WebPresentationInfo carrying the project item, tree type and node identifiers. The
 * manager keeps no opened views of its own.
 */
namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    using System;
    using System.Collections.Generic;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.SCADA.Core;
    using Ralvatix.SCADA.Core.Desktops;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Security;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Desktops manager.
    /// </summary>
    internal class DesktopsManager : ServiceHandlerManagerBase, IServiceProvider
    {
        #region Fields

        /// <summary>
        /// List of Desktops.
        /// </summary>
        private readonly List<Desktop> m_desktops = new List<Desktop>();

        #endregion
        #region Public Methods

        public DesktopsManager(ApplicationService owner) : base(owner)
        {
        }

        #endregion
        #region IServiceProvider Members

        /// <inheritdoc/>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DesktopsManager) ? this : null;
        }

        #endregion
        #region Public Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (m_desktops)
                {
                    m_disposed = true;
                }
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                // A new empty list is returned on each call, so this manager never reports any
                // desktop as an opened view.
                return new List<OpenedViewInfo>();
            }
        }

        /// <summary>
        /// Gets desktop description.
        /// </summary>
        /// <param name="projectName">Project name.</param>
        /// <param name="user">Project user.</param>
        /// <param name="desctopId">Desctop identifier. When <see cref="Guid.Empty"/> uses desktop settings for specified user.</param>
        /// <returns>Desktop description.</returns>
        public DesktopRegionInfo OpenDesktop(string projectName, IProjectUser user, Guid desctopId, string viewParametersValues)
        {
            DesktopRegionInfo result = null;
            // The whole lookup runs inside a delegate on Owner._workerThread. The result is
            // assigned there and read after Invoke returns, so this depends on Invoke running the
            // delegate to completion before it returns.
            Owner._workerThread.Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                Ralvatix.ObjectModel.ProjectManaging.Project project = Ralvatix.ObjectModel.ProjectManaging.Project.Instance;
                // Without a loaded project there is nothing to search, so the call fails before
                // any desktop lookup.
                if (project == null)
                {
                    throw new WebControlException(string.Format(Resources.Strings.ProjectNotFound));
                }
                Desktop desktop;
                // Guid.Empty means no desktop was asked for: DesktopPermissionChecker chooses the
                // desktop for the user, and the checker is disposed right after.
                if (desctopId == Guid.Empty)
                {
                    using (var permissionChecker = new DesktopPermissionChecker())
                    {
                        desktop = permissionChecker.GetDesktopForUser(user);
                    }
                }
                else
                {
                    desktop = FindDesktop(desctopId);
                }
                if (desktop == null)
                {
                    // Both a failed user lookup and an unknown identifier end here; in the empty
                    // case the message shows Guid.Empty.
                    throw new WebControlException(string.Format(Resources.Strings.DesktopNotFound, desctopId));
                }
                result = ParseDesktop(desktop.RootRegion, viewParametersValues, desktop.ProjectItem);
                result.DesktopId = desktop.Id;
                // The placeholders give desktop name, project name, project item name, then the
                // requested projectName: desktop Main in item Line1 of project Plant, requested as
                // P, gives Main - Plant\Line1(P).
                result.Title = StringUtilities.Format("{3} - {0}\\{1}({2})", project.Name, desktop.ProjectItem.Name, projectName, desktop.Name);
                result.Width = desktop.Width;
                result.Height = desktop.Height;
                result.WebViewParameters = viewParametersValues;
            });
            return result;
        }

        /// <summary>
        /// Gets desktop description.
        /// </summary>
        /// <param name="projectName">Project name.</param>
        /// <param name="user">Project user.</param>
        /// <param name="desctopId">Desctop identifier. When <see cref="Guid.Empty"/> uses desktop settings for specified user.</param>
        /// <returns>Desktop description.</returns>
        public DesktopRegionInfo OpenDesktop(string projectName, IProjectUser user, Guid desctopId)
        {
            return OpenDesktop(projectName, user, desctopId, null);
        }

        #endregion
        #region Private Static Methods

        /// <summary>
        /// Parse desktop.
        /// </summary>
        /// <param name="region">Desktop region.</param>
        /// <param name="viewParametersValues">View parameters.</param>
        /// <param name="context">The desktop's project item, which the editor's relative region locators start from.</param>
        /// <returns>Desktop description.</returns>
        private static DesktopRegionInfo ParseDesktop(DesktopRegion region, string viewParametersValues, object context)
        {
            // A null region ends the recursion, so leaf regions get null children.
            if (region == null)
            {
                return null;
            }
            WebPresentationInfo webPresentationInfo = null;
            if (region.Locator != null)
            {
                // The locator resolves relative to the desktop's project item passed as context; a
                // region whose locator finds nothing fails the whole desktop.
                var presentation = (Ralvatix.ObjectModel.Server.PresentationProxy)region.Locator.Find(context);
                if (presentation == null)
                {
                    throw new WebControlException(string.Format(Resources.Strings.PresentationNotFoundByLocator, region.Locator.SavedHintPath));
                }

                Guid presentationTypeCode = ApplicationServerServiceHandler.GetPresentationTypeCode(presentation.Info.PresentationType);
                // An empty type code marks a presentation type with no web counterpart: the region
                // is still built, but with a null Locator.
                if (presentationTypeCode != Guid.Empty)
                {
                    Guid projectItemId = presentation.ProjectItem.Id;
                    // The presentation's owner's owner is taken as the object tree node; treeId is
                    // the TypeId of the project item's tree with that node's tree Id, not the tree
                    // Id itself.
                    Guid treeId = presentation.ProjectItem.GetTreeById(((ObjectTreeNode)presentation.Owner.Owner).Tree.Id).TypeId;
                    Guid objectId = ((ObjectTreeNode)presentation.Owner.Owner).Id;

                    webPresentationInfo = new WebPresentationInfo(region.Locator.PresentationName, presentationTypeCode, projectItemId, treeId, objectId, viewParametersValues);
                }
            }
            // Children are parsed depth first before their parent is built, and every region and
            // presentation gets the same viewParametersValues.
            var firstRegion = ParseDesktop(region.FirstRegion, viewParametersValues, context);
            var secondRegion = ParseDesktop(region.SecondRegion, viewParametersValues, context);
            return new DesktopRegionInfo(firstRegion, secondRegion, region.SplitterPosition, region.IsVerticalSplitter, region.Color, viewParametersValues) { Locator = webPresentationInfo, Id = region.Id };
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Find desktop entry.
        /// </summary>
        /// <param name="desktopId">Desktop ID.</param>
        /// <returns>Desktop entry.</returns>
        public Desktop FindDesktop(Guid desktopId)
        {
            Desktop desktop = null;
            // Project items are scanned in order and the first desktop with the identifier wins;
            // items without a DesktopManager service are skipped, and null comes back if none
            // match.
            foreach (IProjectItem projectItem in Ralvatix.ObjectModel.ProjectManaging.Project.Instance.ProjectItems)
            {
                var manager = (DesktopManager)projectItem.GetService(typeof(DesktopManager));
                if (manager != null)
                {
                    desktop = manager.Desktops.Find(item => item.Id == desktopId);
                    if (desktop != null)
                        break;
                }
            }

            return desktop;
        }

        #endregion
    }
}
