/*
 * View controller for a project's library part. It verifies that part's trees and resolves
 * services through the wrapped project item.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public class ProjectItemLibraryPartViewController : ProjectItemViewController
    {
        protected override void DoVerifyVerb()
        {
            // Verification happens only when the model item is a ProjectItemLibraryPart; otherwise
            // the verb does nothing.
            var projectItem = ModelItem as ProjectItemLibraryPart;
            if (projectItem != null)
            {
                // Saves all editors: must be performed before verification
                Shell.Instance.EditorManager.SaveEditors();
                VerificationManager.Instance.Verify(projectItem.ListObjectTrees);
            }
        }

        protected override T GetService<T>()
        {
            // Services come from the wrapped project item, which is cast to IServiceProvider; any
            // other model item falls back to the base lookup.
            var projectItemLib = ModelItem as ProjectItemLibraryPart;
            if (projectItemLib != null && projectItemLib.ProjectItemLib != null)
                return
                    (T)((IServiceProvider)projectItemLib.ProjectItemLib).GetService(typeof(T));
            return base.GetService<T>();
        }
    }
}
