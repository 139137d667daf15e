/*
 * Holds a named entry for the schedule type library and saves that name through .NET
 * serialization. The name is kept in a field, while FullName takes the owning tree node's full
 * name and falls back to the bare name otherwise. The deserialization constructor and
 * GetObjectData must use the same "Name" key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScheduleService
{
    /// <summary>
    /// A library entry holding only a name; it may live only in schedule type trees and their
    /// nodes.
    /// </summary>
    [Serializable]
    [ValidParent(typeof(ScheduleTypeTree))]
    [ValidParent(typeof(ScheduleTypeTreeNode))]
    public class ScheduleDescriptorType : ProjectItemBoundObject, INamed
    {
        private string _name;
        
        #region INamed Members

        public string Name
        {
            get { return _name; }
            // No undo or dirty tracking here, unlike ScheduleDescriptor.Schedule.
            set { _name = value; }
        }

        public string FullName
        {
            // With no owner, or an owner that is not an ObjectTreeNode, FullName equals Name,
            // which may be null.
            get { return Owner is Ralvatix.ObjectModel.Trees.ObjectTreeNode ? ((Ralvatix.ObjectModel.Trees.ObjectTreeNode)Owner).FullName : _name; }
        }

        public bool IsVisibleName
        {
            get { return true; }
        }
        #endregion

        public ScheduleDescriptorType()
        {
        }

        protected ScheduleDescriptorType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            // Reads the key written by GetObjectData; a saved stream without it makes GetString
            // throw.
            _name = info.GetString("Name");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            base.GetObjectData(info, context);

            info.AddValue("Name", _name);
        }
    }
}
