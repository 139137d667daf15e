/*
 * Holds one schedule value and takes its name from whatever object owns it. A node owner of type
 * ObjectTreeNode is preferred over any other INamed owner, and without an owner the name is empty.
 * The Schedule setter records an undo entry with the old value and marks the descriptor dirty.
 * Serialization writes the schedule under the key "Schedule", and the protected constructor reads
 * it back under the same key. The ValidParent attributes name ScheduleTree and ScheduleTreeNode as
 * allowed parents.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ScheduleService
{
    [Serializable]
    [ValidParent(typeof(ScheduleTree))]
    [ValidParent(typeof(ScheduleTreeNode))]
    public class ScheduleDescriptor : ScheduleDescriptorBase, INamed
    {
        #region INamed Members

        /// <summary>
        /// The name lives on the owner, not here. With no owner, get returns an empty string and
        /// set is ignored.
        /// </summary>
        public virtual string Name
        {
            get
            {
                if (Owner != null)
                {
                    if (Owner is ObjectTreeNode)
                    {
                        return ((ObjectTreeNode)Owner).Name;
                    }
                    if(Owner is INamed)
                    {
                        return ((INamed)Owner).Name;
                    }
                }
                return String.Empty;
            }
            set
            {
                if (Owner != null)
                {
                    if (Owner is ObjectTreeNode)
                    {
                        ((ObjectTreeNode)Owner).Name = value;
                        // Returning here keeps an ObjectTreeNode owner that also implements INamed
                        // from being renamed a second time.
                        return;
                    }
                    if(Owner is INamed)
                    {
                        ((INamed)Owner).Name = value;
                    }
                }
            }
        }

        /// <summary>
        /// Needs no separate null check, because "is" is false for a null Owner, so an ownerless
        /// descriptor yields an empty string.
        /// </summary>
        public string FullName
        {
            get
            {
                if (Owner is ObjectTreeNode)
                {
                    return ((ObjectTreeNode)Owner).FullName;
                }
                if (Owner is INamed)
                {
                    return ((INamed)Owner).FullName;
                }
                return String.Empty;
            }
        }

        public bool IsVisibleName
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// The only state this class adds to its base; it is saved under "Schedule".
        /// </summary>
        private Tools.ScheduleManaging.Schedule _schedule;

        protected ScheduleDescriptor()
        {
        }

        /// <summary>
        /// The key "Schedule" must match the one written in GetObjectData, or deserialization
        /// fails.
        /// </summary>
        protected ScheduleDescriptor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            _schedule = (Tools.ScheduleManaging.Schedule)info.GetValue("Schedule", typeof(Tools.ScheduleManaging.Schedule));
        }

        /// <summary>
        /// Stores the reference as given, so descriptors built from one Schedule object share it.
        /// </summary>
        public ScheduleDescriptor(Tools.ScheduleManaging.Schedule schedule)
        {
            _schedule = schedule;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            base.GetObjectData(info, context);

            info.AddValue("Schedule", _schedule);
        }

        public virtual Tools.ScheduleManaging.Schedule Schedule
        {
            get { return _schedule; }
            set
            {
                // The read-only check comes before the equality test, so it applies even when the
                // value would not change.
                Constraints.CheckNotIsReadOnly(IsReadOnly);

                // Setting an equal value does nothing, so it adds no undo entry and does not mark
                // the descriptor dirty. Schedule compares by value only through IEquatable.
                if (EqualityComparer<Tools.ScheduleManaging.Schedule>.Default.Equals(_schedule, value))
                {
                    return;
                }

                // The old value is captured before the assignment below, which lets the undo entry
                // restore it.
                using (Transaction transaction = PropertyCommand<Tools.ScheduleManaging.Schedule>.CreateTransaction(UndoPolicy,
                    Strings.EditScheduleUndoComment, this, "Schedule", _schedule))
                {
                    _schedule = value;
                    IsDirty = true;

                    // When no transaction is created, the change and the dirty flag still apply;
                    // only the commit is skipped.
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }
    }
}
