/*
 * Immutable holder for one version number, set at construction and read through Version.
 */
using System;

namespace Ralvatix.DataBase {
    class DataBaseSerializationContext {
        private int m_version;

        public DataBaseSerializationContext(int version) {
            m_version = version;
        }

        public int Version {
            get { return m_version;}
        }
    }
}
