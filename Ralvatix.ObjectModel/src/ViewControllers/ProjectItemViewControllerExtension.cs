/*
 * Extension that takes over the Verify verb for view controllers whose model item is a project
 * item. It collects the item's non-null services and object trees into one array. It saves open
 * editors and hands the array to the verification manager. Every other verb goes to the base
 * extension.
 */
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

namespace Ralvatix.ObjectModel.ViewControllers
{
    internal class ProjectItemViewControllerExtension : ViewControllerExtension
    {
        public override bool DoVerb(ViewController controllerToExtend,
            Guid id)
        {
            if (id == ViewController.VerifyVerbId)
                return DoVerifyVerb(controllerToExtend);

            return base.DoVerb(controllerToExtend, id);
        }

        /// <summary>
        /// Returns true whether or not the model item is a project item, so the verb counts as
        /// handled even when nothing is verified.
        /// </summary>
        protected bool DoVerifyVerb(ViewController controllerToExtend)
        {
            Constraints.CheckNotNull(controllerToExtend, "controllerToExtend");

            var projectItem = controllerToExtend.ModelItem as IProjectItem;
            if (projectItem != null)
            {
                var verificationObjects = new List<object>();

                foreach (var itemBoundObject in projectItem.ListServices)
                {
                    // Null services are skipped; services come before trees in the verification
                    // list.
                    if (itemBoundObject != null)
                        verificationObjects.Add(itemBoundObject);
                }

                foreach (var objectTree in projectItem.ListObjectTrees)
                {
                    // Null trees are skipped as well.
                    if (objectTree != null)
                        verificationObjects.Add(objectTree);
                }

                var objectsToVerify = verificationObjects.ToArray();

                // Saves all editors: must be performed before verification
                Shell.Instance.EditorManager.SaveEditors();

                VerificationManager.Instance.Verify(objectsToVerify);
            }

            return (true);
        }
    }
}
