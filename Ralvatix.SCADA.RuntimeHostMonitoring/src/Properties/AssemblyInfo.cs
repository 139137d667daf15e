using System.Runtime.InteropServices;

// The type-library GUID that names the single-instance mutex of RuntimeHostMonitoringProgram.Main.
[assembly: Guid("6d0f3a52-8c1e-4b7a-9e25-3f4b7c1d2a90")]
