/*
 * Holds one permission as three identifiers (role, owner and action). Save writes them as the
 * attributes of a single ActionPermission element, and Load reads them back from that element
 * using the same attribute names.
 */
using System;
using Ralvatix.WT.Tools;

namespace OBRETIX.SecurityModule.Common
{
    public struct ActionPermissionInfo
    {
        public Guid RoleID;
        public Guid OwnerID;
        public Guid ActionID;

        public ActionPermissionInfo(Guid roleID, Guid ownerID, Guid actionID)
        {
            RoleID = roleID;
            OwnerID = ownerID;
            ActionID = actionID;
        }

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement(TagName.ActionPermission);
            iSaver.WriteAttribute(AttributeName.RoleID, RoleID);
            iSaver.WriteAttribute(AttributeName.OwnerID, OwnerID);
            iSaver.WriteAttribute(AttributeName.ActionID, ActionID);
            iSaver.WriteEndElement();
        }

        /// <summary>
        /// Load fills the fields through out parameters from the current tag's attributes and never
        /// checks the element name, so the caller must give it the ActionPermission tag that Save
        /// wrote.
        /// </summary>
        public void Load(IDataLoadTag iLoader)
        {
            iLoader.GetAttribute(AttributeName.RoleID, out RoleID);
            iLoader.GetAttribute(AttributeName.OwnerID, out OwnerID);
            iLoader.GetAttribute(AttributeName.ActionID, out ActionID);
        }
    }
}
