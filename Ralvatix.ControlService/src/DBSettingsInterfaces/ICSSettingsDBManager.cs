/*
 * Contract for saving and loading named string options, one name-value pair at a time or as a
 * whole dictionary.
 */
using System.Collections.Generic;

namespace Ralvatix.ControlService.DBSettingsInterfaces
{
    public interface ICSSettingsDBManager
    {
        void WriteOptions(Dictionary<string, string> options);
        void WriteOptions(string optionsName, string optionsValue);
        Dictionary<string, string> ReadOptions();
        string ReadOptions(string optionsName);
    }
}
