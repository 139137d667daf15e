/*
 * Records one session: its ID, the user, the client address, a remoting port type number, the
 * begin and end times, and whether it is closed. Save writes all seven values as attributes of a
 * Session element, and Load reads them back. Unlike the other info types here it is a class, so
 * assigning it shares one instance and Load changes that instance in place.
 */
using System;
using Ralvatix.WT.Tools;

namespace OBRETIX.SecurityModule.Common
{
    public class SessionInfo
    {
        public Guid ID;
        public Guid UserID;
        public string IPaddress;
        public int RemotingPortType;
        public DateTime BeginDateTime;
        public DateTime EndDateTime;
        public bool IsClosed;

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement(TagName.Session);
            // The session ID is written under SessionID, not ID, and Load reads the same name, so
            // a rename on only one side would break the round trip.
            iSaver.WriteAttribute(AttributeName.SessionID, ID);
            iSaver.WriteAttribute(AttributeName.UserID, UserID);
            iSaver.WriteAttribute(AttributeName.IPaddress, IPaddress);
            iSaver.WriteAttribute(AttributeName.RemotingPortType, RemotingPortType);
            iSaver.WriteAttribute(AttributeName.BeginDateTime, BeginDateTime);
            iSaver.WriteAttribute(AttributeName.EndDateTime, EndDateTime);
            iSaver.WriteAttribute(AttributeName.IsClosed, IsClosed);
            iSaver.WriteEndElement();
        }

        /// <summary>
        /// Each attribute is fetched by name into the matching field, and every field Save writes
        /// is read back here.
        /// </summary>
        public void Load(IDataLoadTag iLoader)
        {
            iLoader.GetAttribute(AttributeName.SessionID, out ID);
            iLoader.GetAttribute(AttributeName.UserID, out UserID);
            iLoader.GetAttribute(AttributeName.IPaddress, out IPaddress);
            iLoader.GetAttribute(AttributeName.RemotingPortType, out RemotingPortType);
            iLoader.GetAttribute(AttributeName.BeginDateTime, out BeginDateTime);
            iLoader.GetAttribute(AttributeName.EndDateTime, out EndDateTime);
            iLoader.GetAttribute(AttributeName.IsClosed, out IsClosed);
        }
    }
}
