/*
 * Describes a role by ID, name, description and a System flag. Save writes these four values into
 * a Role element, and Load reads them back under the same attribute names.
 */
using System;
using Ralvatix.WT.Tools;

namespace OBRETIX.SecurityModule.Common
{
    public struct RoleInfo
    {
        public Guid ID;
        public string Name;
        public string Description;
        public bool System;
        
        /// <summary>
        /// ToString returns only Name, so a role shown as text displays its name, or null if Name
        /// was never set.
        /// </summary>
        public override string ToString() { return Name; }

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement(TagName.Role);
                iSaver.WriteAttribute(AttributeName.ID, ID);
                iSaver.WriteAttribute(AttributeName.Name, Name);
                iSaver.WriteAttribute(AttributeName.Description, Description);
                iSaver.WriteAttribute(AttributeName.System, System);
            iSaver.WriteEndElement();
        }

        public void Load(IDataLoadTag iLoader)
        {
            iLoader.GetAttribute(AttributeName.ID, out ID);
            iLoader.GetAttribute(AttributeName.Name, out Name);
            iLoader.GetAttribute(AttributeName.Description, out Description);
            iLoader.GetAttribute(AttributeName.System, out System);
        }
    }
}
