/*
 * Declares one member, AsyncRefresh, which takes an OPCDataSource and returns nothing.
 */
using Ralvatix.Clients.OPCDAClient;

namespace Ralvatix.ObjectModel.OPCDAConnector
{
    public interface IOPCDAGroupControl
    {
        void AsyncRefresh(OPCDataSource source);
    }
}
