/*
 * Declares two callback signatures that return nothing: one takes an IDataSaver and the other an
 * IDataLoadTag.
 */
using Ralvatix.WT.Tools;

namespace OBRETIX.Tools.DataExchange
{
    public delegate void CreateRequestDelegete(IDataSaver iSaver);
    public delegate void DoRequestDelegete(IDataLoadTag iAnswer);
}
