/*
 * Optional health check and restart policy that an IApplication can also implement.
 */
using System;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Applications
{
    public interface IActive
    {
        int MaxCountRestart { get; set; }

        bool IsActive();
        bool PossibleToRestart(int currentCountRestart, DateTime lastRestartDateTime);
    }
}
