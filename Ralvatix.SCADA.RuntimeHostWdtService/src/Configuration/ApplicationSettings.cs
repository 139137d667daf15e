/*
 * Root object of the JSON configuration: one settings section per application, each left null when
 * the file omits it.
 */
using Ralvatix.SCADA.RuntimeHostWdtService.Applications;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Configuration
{
    internal class ApplicationSettings
    {
        public RuntimeHostAppSettings RuntimeHostAppSettings { get; set; }
        public RuntimeClientHostAppSettings RuntimeClientHostAppSettings { get; set; }
        public WebControlAppSettings WebControlAppSettings { get; set; }
    }
}
