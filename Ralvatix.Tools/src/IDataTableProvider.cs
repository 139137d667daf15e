/*
 * Exposes a read-only System.Data DataTable from any object that implements it.
 */
using System.Data;

namespace Ralvatix.Tools
{
    public interface IDataTableProvider
    {
        DataTable DataTable
        {
            get;
        }
    }
}
