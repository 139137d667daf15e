//VERSION: 5.00.26
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ScheduleManaging;

namespace Ralvatix.ObjectModel.ScheduleService.Server
{

    /// <summary>
    /// This ScheduleDescriptor version is used in remote schedule model item.
    /// </summary>
    class RemoteScheduleDescriptor : ScheduleDescriptor
    {
        /// <summary>
        /// Name of the schedule
        /// </summary>
        public override string Name
        {
            // Reads pass straight to the base descriptor, so Name stays readable on remote items
            // even though it cannot be changed.
            get
            {
                return base.Name;
            }
            set
            {
                // Every assignment throws NotImplementedException, so a caller that tries to
                // rename a remote schedule gets an exception instead of having the name silently
                // ignored.
                throw new NotImplementedException(Strings.NotSupportedInRemoteMode);
            }
        }

        /// <summary>
        /// Gets the schedule, which is stored in this ScheduleDescriptor.
        /// </summary>
        public override Schedule Schedule
        {
            get
            {
                // The owning node's Id is what identifies the schedule on the server, so a
                // descriptor that is not attached to a node cannot be resolved.
                if (Owner == null)
                {
                    throw new InvalidOperationException(Strings.TreeNodeIsNotOwned);
                }

                // The IScheduleManager service is cast straight to RemoteScheduleManager; a
                // missing service gives null and the error below.
                RemoteScheduleManager remoteScheduleManager = (RemoteScheduleManager)ProjectItem.GetService(typeof(IScheduleManager));
                if (remoteScheduleManager == null)
                {
                    throw new ObjectModelException(StringUtilities.Format(Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(IScheduleManager)));
                }

                // Each read asks the server for the schedule by project item Id and owning node
                // Id, with nothing cached, so every read is another server call.
                return remoteScheduleManager.Server.GetSchedule(ProjectItem.Id, ((ObjectTreeNode)Owner).Id);
            }
            set
            {
                // Schedule edits cannot be written back through a remote descriptor, so any
                // assignment throws.
                throw new NotImplementedException(Strings.NotSupportedInRemoteMode);
            }
        }   
     
    }       
}
