/*
 * Registers this assembly's persisted types and stream names with the shared tools framework when
 * the host runs its initializers. Initialize first ensures the database log exists, then maps each
 * type name to its type and create delegate in ObjectFactory, and finally registers the stream
 * names with StorageRegistrator. Each data type registered here is later read back through its
 * static Create delegate.
 */
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.DataBase {
    [InitializerAttribute]
    public class AssemblyInitializer : Ralvatix.Tools.IInitializable {
        public void Initialize() {
			// The log is set up before any registration, so it already exists when the rest of the
			// initialization runs.
			DataBaseLog.EnsureCreated();

            RegisterDataStoreObjects();

            RegisterStreamNames();
        }

        private static void RegisterDataStoreObjects() {
            //DataStore
            ObjectFactory.Register("DataStore", typeof(DataStore), DataStore.Create);

            // The descriptions are registered by name and type only. The cast to CreateDelegate
            // fixes which Register overload the null argument binds to.
            ObjectFactory.Register("TableDescription", typeof(TableDescription), (ObjectFactory.CreateDelegate)null);

            ObjectFactory.Register("ColumnDescription", typeof(ColumnDescription), (ObjectFactory.CreateDelegate)null);

            //DataType
            //Bool
            ObjectFactory.Register("DataTypeBoolean", typeof(DataTypes.DataTypeBoolean), DataTypes.DataTypeBoolean.Create);

            //DateTimeColumn
            ObjectFactory.Register("DataTypeDateTime", typeof(DataTypes.DataTypeDateTime), DataTypes.DataTypeDateTime.Create);

            //DecimalColumn
            ObjectFactory.Register("DataTypeDecimal", typeof(DataTypes.DataTypeDecimal), DataTypes.DataTypeDecimal.Create);

            //DoubleColumn
            ObjectFactory.Register("DataTypeDouble", typeof(DataTypes.DataTypeDouble), DataTypes.DataTypeDouble.Create);

            //GuidColumn
            ObjectFactory.Register("DataTypeGuid", typeof(DataTypes.DataTypeGuid), DataTypes.DataTypeGuid.Create);

            ObjectFactory.Register("DataTypeInt32", typeof(DataTypes.DataTypeInt32), DataTypes.DataTypeInt32.Create);
            ObjectFactory.Register("DataTypeInt64", typeof(DataTypes.DataTypeInt64), DataTypes.DataTypeInt64.Create);

            //StringColumn
            ObjectFactory.Register("DataTypeString", typeof(DataTypes.DataTypeString), DataTypes.DataTypeString.Create);
            //ObjectColumn
            ObjectFactory.Register("DataTypeObject", typeof(DataTypes.DataTypeObject), DataTypes.DataTypeObject.Create);
        }

        private static void RegisterStreamNames() {
            Ralvatix.Tools.StorageRegistrator.RegisterStreamName("MetaInfo");
            Ralvatix.Tools.StorageRegistrator.RegisterStreamName("Tables");
        }
    }
}
