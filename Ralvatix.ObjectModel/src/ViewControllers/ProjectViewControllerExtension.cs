using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.PresentationManaging.Design;
using System.Collections;

namespace Ralvatix.ObjectModel.ViewControllers
{
    /// <summary>
    /// View controller extension for the project object.
    /// </summary>
    internal sealed class ProjectViewControllerExtension : ViewControllerExtension
    {
        /// <summary>
        /// Executes the code for the appropriate verb.
        /// </summary>
        /// <param name="controllerToExtend">View controller whose verb to execute.</param>
        /// <param name="id">The identifier of the verb to execute.</param>
        /// <returns>
        /// If the verb identifier is this Project verbs, we return the 
        /// appropriate value.  Otherwise, we call the base class.
        /// </returns>
        public override bool DoVerb(ViewController controllerToExtend,
                                    Guid id)
        {
            // Only the verify verb is handled here; other verbs fall to the base extension.
            if (id == ViewController.VerifyVerbId)
                return DoVerifyVerb(controllerToExtend);

            return base.DoVerb(controllerToExtend, id);
        }

        private static bool DoVerifyVerb(ViewController controllerToExtend)
        {
            Constraints.CheckNotNull(controllerToExtend, "controllerToExtend");

            var project = controllerToExtend.ModelItem as Project;
            if (project != null)
            {
                var verificationObjects = new List<object>();

                // Add Project Item's services and trees into the list to be verified.
                foreach (IProjectItem projectItem in project.ProjectItems)
                {
                    if (projectItem != null)
                    {
                        foreach (var itemBoundObject in projectItem.ListServices)
                        {
                            if (itemBoundObject != null) verificationObjects.Add(itemBoundObject);
                        }

                        foreach (var objectTree in projectItem.ListObjectTrees)
                        {
                            if (objectTree != null) verificationObjects.Add(objectTree);
                        }
                    }
                }

                var objectsToVerify = verificationObjects.ToArray();

                // Save all editors; must be performed before verification
                Shell.Instance.EditorManager.SaveEditors();

                VerificationManager.Instance.Verify(objectsToVerify);
            }

            // Reports the verb as handled even when the model item is not a project, in which case
            // nothing is verified.
            return (true);
        }

        public override void UpdateObjectsForPropertiesList(ViewController controllerToExtend, IList objects)
        {
            // Adds the extended properties wrapper, read-only when the project is read-only;
            // non-project items add nothing.
            var project = controllerToExtend.ModelItem as Project;
            if (project != null)
            {
                objects.Add(new ProjectExtendedPropertiesCustomTypeDescriptorWrapper(project, project.IsReadOnly));
            }
        }
    }
}
