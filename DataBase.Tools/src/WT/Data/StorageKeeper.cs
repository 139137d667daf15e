/*
 * Holds a storage keeper's name and GUID on top of the integer-keyed DBObject base; the
 * constructors set the ID themselves through SetIDValue, either -1 with a fresh GUID for a new
 * keeper or a given ID with a required non-empty GUID.
 */
using System;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.Data;

namespace DataBase.Tools.WT.Data {
    public sealed class StorageKeeper : DBObject<Int32> {

        public String Name { get; set; }

        public Guid KeeperID { get; private set; }

        protected override Boolean CanSetIDValue {
            get {
                return false;
            }
        }

        public StorageKeeper(String name) {
            Constraints.CheckNotNullOrEmpty(name, "name");
            this.SetIDValue(-1);

            Name = name;
            KeeperID = Guid.NewGuid();
        }

        public StorageKeeper(Int32 id, String name, Guid keeperID) {
            // An empty GUID is refused, while the name here may be null or empty.
            if (keeperID.Equals(Guid.Empty))
                throw new ArgumentNullException("keeperID");

            this.SetIDValue(id);

            Name = name;
            KeeperID = keeperID;
        }

        public override String ToString() {
            // Falls back to the GUID text when the name is empty.
            if (String.IsNullOrEmpty(Name))
                return KeeperID.ToString();
            else
                return Name;
        }
    }
}
