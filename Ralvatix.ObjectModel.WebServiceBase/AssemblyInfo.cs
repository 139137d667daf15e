using System.Runtime.CompilerServices;

// The Web Services manager reads this assembly's strings, runtime and metadata import.
[assembly: InternalsVisibleTo("Ralvatix.ObjectModel.WebServices")]
[assembly: InternalsVisibleTo("Ralvatix.ObjectModel.WebServiceWideTrack")]
