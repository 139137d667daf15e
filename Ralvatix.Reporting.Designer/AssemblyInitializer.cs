// Names the assembly's [Initializer] class for ApplicationHost, which runs only initializers named this way.
[assembly: Ralvatix.Tools.HostFramework.AssemblyInitializer("Ralvatix.Reporting.Designer.AssemblyInitializer")]
