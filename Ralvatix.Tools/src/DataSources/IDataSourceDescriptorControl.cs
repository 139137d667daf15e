/*
 * Control exposing a read-only flag for whether automatic refresh is allowed.
 */
namespace Ralvatix.Tools.DataSources
{
    public interface IDataSourceDescriptorControl
    {
        bool AllowAutoRefresh
        {
            get;
        }

    }

}
