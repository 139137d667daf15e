using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Ralvatix.TDS.Tools")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Contoso")]
[assembly: AssemblyProduct("WideT")]
[assembly: AssemblyCopyright("Copyright © %COMPANY% 2011")]
[assembly: AssemblyTrademark("%PRODUCT% это торговая марка %COMPANY%.")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("d4dc32af-88ad-4066-ae64-6db06300939b")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("01.07.4253.79")]
[assembly: AssemblyFileVersion("01.07.4253.79")]
