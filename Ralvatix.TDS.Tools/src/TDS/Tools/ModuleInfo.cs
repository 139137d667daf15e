/*
 * Immutable record of a module's Guid, assembly name and object name, all fixed by the
 * constructor. RegistratorModules keys its registries by the same Guid.
 */
namespace Ralvatix.TDS.Tools {
    using System;

    public class ModuleInfo {
        private readonly Guid _guid;
        private readonly string _assemblyName;
        private readonly string _assemblyObject;

        /// <summary>
        /// The arguments are not checked, so nulls are stored as given.
        /// </summary>
        public ModuleInfo(Guid guid, string assemblyName, string assemblyObject) {
            _guid = guid;
            _assemblyName = assemblyName;
            _assemblyObject = assemblyObject;
        }

        /// <summary>
        /// Module assembly name.
        /// </summary>
        public string NameAssembly {
            get {return _assemblyName;}
        }

        /// <summary>
        /// Module object name.
        /// </summary>
        public string NameObject {
            get {return _assemblyObject;}
        }

        /// <summary>
        /// Module identifier.
        /// </summary>
        public Guid GuidAssembly {
            get {return _guid;}
        }
    }
}
