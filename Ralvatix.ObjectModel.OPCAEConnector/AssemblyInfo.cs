using Ralvatix.Tools.HostFramework;

// The host runs only the initializer an assembly names here.
[assembly: AssemblyInitializer("Ralvatix.ObjectModel.OPCAEConnector.AssemblyInitializer")]
