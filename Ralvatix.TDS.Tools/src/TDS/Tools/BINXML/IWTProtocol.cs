/*
 * Contract for types that load from an IDataLoadTag and save to an IDataSaver.
 */
using Ralvatix.WT.Tools;

#pragma warning disable 1591
namespace Ralvatix.TDS.Tools.BINXML
{
    public interface IWTProtocol
    {

        void Load(IDataLoadTag iQuery);
        void Save(IDataSaver iSaver);
    }
}
#pragma warning restore 1591
