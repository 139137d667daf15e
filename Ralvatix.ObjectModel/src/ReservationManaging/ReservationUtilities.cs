/*
 * Collects the ReservationManager services of a Project's running documents, either all of them
 * keyed by document Id or just the one for a given Id. Both methods apply the same filter: the
 * item must be a LocalProjectItem in Runtime state with Normal type, and GetService must return a
 * manager.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Collections;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Lookups consider only local documents in Runtime state that expose a ReservationManager.
    /// </summary>
    public static class ReservationUtilities
    {
        public static Dictionary<Guid, ReservationManager> GetReservationManagers(Project project)
        {
            Constraints.CheckNotNull(project, "project");

            // Built anew on each call, so an empty or fully stopped project yields an empty
            // dictionary rather than null.
            var managers = new Dictionary<Guid, ReservationManager>();
            foreach (IProjectItem item in project.ProjectItems)
            {
                LocalProjectItem localProjectItem = item as LocalProjectItem;
                if ((localProjectItem != null) &&
                    (localProjectItem.ProjectItemState == ProjectItemState.Runtime) &&
                    (localProjectItem.ProjectItemType == ProjectItemType.Normal))
                {
                    // The direct cast means a non-null service of another type would throw
                    // InvalidCastException instead of being skipped.
                    ReservationManager manager = ((ReservationManager)localProjectItem.GetService(typeof(ReservationManager)));
                    if (manager != null)
                    {
                        // Add throws if two items share an Id.
                        managers.Add(localProjectItem.Id, manager);
                    }
                }
            }

            return managers;
        }

        public static ReservationManager GetReservationManager(Project project, Guid projItemId)
        {
            Constraints.CheckNotNull(project, "project");
            // An empty Guid is rejected before the search.
            Constraints.CheckNotNullOrEmptyGuid(projItemId, "projItemId");

            // Linear scan in ProjectItems order; a matching item without a manager does not end
            // the search, so a later item with the same Id may still be returned.
            foreach (IProjectItem item in project.ProjectItems)
            {
                LocalProjectItem localProjectItem = item as LocalProjectItem;
                if ((localProjectItem != null) &&
                    (localProjectItem.ProjectItemState == ProjectItemState.Runtime) &&
                    (localProjectItem.ProjectItemType == ProjectItemType.Normal) &&
                    (projItemId.Equals(localProjectItem.Id)))
                {
                    ReservationManager manager = ((ReservationManager)localProjectItem.GetService(typeof(ReservationManager)));
                    if (manager != null)
                    {
                        return manager;
                    }
                }
            }
            // Null when the document is not running or has no manager.
            return null;
        }

    }
}
