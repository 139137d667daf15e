/*
 * Pairs an action's Guid ID with its name, which ToString returns for display.
 */
using System;

namespace Ralvatix.TDS.Tools.Security {
    public struct ActionInfo {
        public Guid ID;
        public string Name;

        public ActionInfo(Guid id, string name) {
            ID = id;
            Name = name;
        }

        public override string ToString() {
            return Name;
        }
    }
}
