/*
 * Reads a T from a database connection and writes one under an ID.
 */
using System.Data;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.RDBMSStorage
{
    public interface IDbFormatter<T>
    {
        T Read(IDbConnection connection);
        void Write(IDbConnection connection, string ID, T value);
    }
}
