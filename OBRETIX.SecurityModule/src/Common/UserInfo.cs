/*
 * Holds a user account: login, password, full name, description, and the System and Enable flags.
 * Save writes the account as a User element and can leave the password out, Load reads it back,
 * and ToString shows the login.
 */
using System;
using Ralvatix.WT.Tools;

namespace OBRETIX.SecurityModule.Common
{
    public struct UserInfo
    {
        public Guid ID;
        public string Login;
        public string Password;
        public string FullName;
        public string Description;
        public bool System;
        public bool Enable;

        public override string ToString() { return Login; }

        public void Load(IDataLoadTag iLoader)
        {
            iLoader.GetAttribute(AttributeName.ID, out ID);
            // FullName is stored under the Name attribute, the same name Save writes it under, so
            // the two methods must change together.
            iLoader.GetAttribute(AttributeName.Name, out FullName);
            iLoader.GetAttribute(AttributeName.Description, out Description);
            iLoader.GetAttribute(AttributeName.Login, out Login);
            iLoader.GetAttribute(AttributeName.Password, out Password);
            iLoader.GetAttribute(AttributeName.System, out System);
            iLoader.GetAttribute(AttributeName.Enable, out Enable);
        }

        /// <summary>
        /// When bPassword is false no Password attribute is written, which produces a User element
        /// without the password. A later Load of that element then has no Password attribute to
        /// read.
        /// </summary>
        public void Save(IDataSaver iSaver, bool bPassword)
        {
            iSaver.WriteStartElement(TagName.User);
            iSaver.WriteAttribute(AttributeName.ID, ID);
            iSaver.WriteAttribute(AttributeName.Name, FullName);
            iSaver.WriteAttribute(AttributeName.Description, Description);
            iSaver.WriteAttribute(AttributeName.Login, Login);
            if (bPassword)
                iSaver.WriteAttribute(AttributeName.Password, Password);
            iSaver.WriteAttribute(AttributeName.System, System);
            iSaver.WriteAttribute(AttributeName.Enable, Enable);
            iSaver.WriteEndElement();
        }
    }
}
