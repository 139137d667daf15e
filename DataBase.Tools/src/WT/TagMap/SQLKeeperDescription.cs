/*
 * Describes one storage keeper by its storage type, GUID, name and connection string, all set only
 * inside this class. Values come from explicit arguments, from an IAlgorithm, from a
 * semicolon-separated string, or from a saved element through Load. Save writes the same four
 * attributes back through IDataSaver. ParseStorageTypes maps both accepted spellings of each type
 * name to one StorageTypes member.
 */
using System;
using Ralvatix.TDS.Tools.Algorithms;
using Ralvatix.WT.Tools;

namespace DataBase.Tools.WT.TagMap
{
    /// <summary>
    /// Информация о схеме хранения.
    /// </summary>
    public class SQLKeeperDescription
    {
        /// <summary>
        /// Тип использующийся при хранении.
        /// </summary>
        public StorageTypes StorageType { get; private set; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public Guid GuidKeeper { get; private set; }

        /// <summary>
        /// Имя.
        /// </summary>
        public string NameKeeper { get; private set; }

        /// <summary>
        /// Строка подключения к БД.
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="storageTypes">Тип использующийся при хранении.</param>
        /// <param name="guidSqlKeeper">Идентификатор.</param>
        /// <param name="nameSqlKeeper">Имя.</param>
        /// <param name="сonnectionString">Строка подключения к БД.</param>
        public SQLKeeperDescription(StorageTypes storageTypes,
                                    Guid guidSqlKeeper,
                                    string nameSqlKeeper,
                                    string сonnectionString)
        {
            StorageType = storageTypes;
            GuidKeeper = guidSqlKeeper;
            NameKeeper = nameSqlKeeper;
            ConnectionString = сonnectionString;
        }

        /// <summary>
        /// Конструктор драйверов схем хранения.
        /// </summary>
        /// <param name="algorithm">Иньерфейс на хранителя.</param>
        public SQLKeeperDescription(IAlgorithm algorithm)
        {
            // The algorithm's version text goes through ParseStorageTypes, so an unrecognised
            // version yields UnknownStorage instead of an exception.
            StorageType = ParseStorageTypes(algorithm.GetStorageVersion());
            GuidKeeper = algorithm.ID;
            NameKeeper = algorithm.Name;
            ConnectionString = algorithm.GetSqlKeeperConnectionString();
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="storageTypesString">Строка содержащая информацию о хранителе.</param>
        public SQLKeeperDescription(string storageTypesString)
        {
            // Any failure, including a wrong field count, null input or a malformed GUID, is
            // swallowed by the empty catch. Properties set before the failure keep their values,
            // and the rest stay at their defaults.
            try
            {
                // The expected form is "type;guid;name", for example "MSSQLWT12;<guid>;Keeper1"
                // gives WT12Storage with that GUID and name. ConnectionString stays null on this
                // path.
                string[] parameters = storageTypesString.Split(';');
                if (parameters.Length != 3)
                    throw new Exception("Не возможно создать описание схемы хранения, не хватает данных.");
                StorageType = ParseStorageTypes(parameters[0]);
                // Bad GUID text throws FormatException after StorageType is already set, so the
                // object keeps the type but has an empty GUID and a null name.
                GuidKeeper = new Guid(parameters[1]);
                NameKeeper = parameters[2];
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SQLKeeperDescription()
        {
        }

        private StorageTypes ParseStorageTypes(string storageTypesString)
        {
            // Matching is exact and case-sensitive: "MSSQLWT11" and "WT11Storage" both give
            // WT11Storage, while "mssqlwt11" gives UnknownStorage. A null argument throws here.
            if (storageTypesString.Equals("EnergyCityStorage") ||
                storageTypesString.Equals("StorageEnergyCity"))
            {
                return StorageTypes.EnergyCityStorage;
            }
            else if (storageTypesString.Equals("WT11Storage") ||
                     storageTypesString.Equals("MSSQLWT11"))
            {
                return StorageTypes.WT11Storage;
            }
            else if (storageTypesString.Equals("WT12Storage") ||
                     storageTypesString.Equals("MSSQLWT12"))
            {
                return StorageTypes.WT12Storage;
            }
            else
            {
                return StorageTypes.UnknownStorage;
            }
        }

        /// <summary>
        /// Метод возвращающий строку с параметрами хранителя.
        /// </summary>
        public override string ToString()
        {
            // Fields are joined with " : " in the same order as the labels from
            // GetSQLKeeperListHead. This is not the ';'-separated form that the string constructor
            // parses.
            return StorageType + " : " + GuidKeeper + " : " + NameKeeper + " : " + ConnectionString;
        }

        public string GetSQLKeeperListHead(int i)
        {
            // Uses no instance state; i only suffixes the four column labels.
            return "Схема хранения " + i + " : ИД хранителя " + i + " : Имя хранителя " + i + " : Строка соединения "+i;
        }

        #region LOAD_SAVE
        /// <summary>
        /// Метод сохранения параметров.
        /// </summary>
        public void Save(IDataSaver iSaver)
        {
            // StorageType is written as its integer value, which Load casts back, and GuidKeeper
            // is written in its string form.
            iSaver.WriteStartElement((int) DataWords.SQLKeeperDescription);
            iSaver.WriteAttribute((int) DataWords.KeeperStorageType, (int) StorageType);
            iSaver.WriteAttribute((int) DataWords.GuidKeeper, GuidKeeper.ToString());
            iSaver.WriteAttribute((int) DataWords.NameKeeper, NameKeeper);
            iSaver.WriteAttribute((int)DataWords.ConnectionString, ConnectionString);
            iSaver.WriteEndElement();

        }

        /// <summary>
        /// Метод чтения параметров.
        /// </summary>
        public SQLKeeperDescription Load(IDataLoadTag iDataLoadTag)
        {
            // An element of another kind returns null and leaves this object unchanged.
            if (iDataLoadTag.Name != (int) DataWords.SQLKeeperDescription)
                return null;

            int storageType;
            iDataLoadTag.GetAttribute((int) DataWords.KeeperStorageType, out storageType);
            StorageType = (StorageTypes)storageType;

            string guidKeeper;
            iDataLoadTag.GetAttribute((int) DataWords.GuidKeeper, out guidKeeper);
            // An empty attribute skips the Guid constructor, so GuidKeeper keeps its current
            // value.
            if (guidKeeper != string.Empty)
                GuidKeeper = new Guid(guidKeeper);

            string nameKeeper;
            iDataLoadTag.GetAttribute((int) DataWords.NameKeeper, out nameKeeper);
            NameKeeper = nameKeeper;

            string connectionString;
            iDataLoadTag.GetAttribute((int)DataWords.ConnectionString, out connectionString);
            ConnectionString = connectionString;

            // The same instance is returned after being filled in place.
            return this;
        }

        #endregion
    }
}
