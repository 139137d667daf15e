/*
 * Describes one component by ID, name, kind, assembly, type name and source, and moves it to and
 * from tag storage: the loader constructor reads back the attributes that ToXML writes.
 */
using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools {
    [Serializable]
    public struct ComponentInfo {
        public Guid Id;
        public string Name;
        public ComponentType Type;
        public string AssemblyName;
        public string TypeName;
        public ComponentSourceType SourceType;

        public ComponentInfo(ComponentType type, string assemblyName, string name, string typeName, 
            ComponentSourceType sourceType, Guid id) {

            Type = type;
            AssemblyName = assemblyName;
            Name = name;
            TypeName = typeName;
            Id = id;
            SourceType = sourceType;
        }

        public ComponentInfo(IDataLoadTag iLoader) {
            int nType;
            // Both enums are stored as integers and cast back without a range check, so a number
            // that matches no ComponentType or ComponentSourceType member still loads.
            iLoader.GetAttribute(TagName.ComponentType, out nType);
            Type = (ComponentType)nType;
            iLoader.GetAttribute(TagName.AssemblyName, out AssemblyName);
            iLoader.GetAttribute(TagName.NAME, out Name);
            iLoader.GetAttribute(TagName.TypeName, out TypeName);
            iLoader.GetAttribute(TagName.ID, out Id);
            int n;
            iLoader.GetAttribute(TagName.ComponentSourceType, out n);
            SourceType = (ComponentSourceType) n;
        }

        public void ToXML(IDataSaver iSaver) {
            // Writes a ComponentInfo element; the loader constructor must be handed that element
            // so it finds these attributes.
            iSaver.WriteStartElement(TagName.ComponentInfo);
            iSaver.WriteAttribute(TagName.ComponentType, (int)Type);
            iSaver.WriteAttribute(TagName.AssemblyName, AssemblyName);
            iSaver.WriteAttribute(TagName.NAME, Name);
            iSaver.WriteAttribute(TagName.TypeName, TypeName);
            iSaver.WriteAttribute(TagName.ID, Id);
            iSaver.WriteAttribute(TagName.ComponentSourceType, (int)SourceType);
            iSaver.WriteEndElement();
        }

        public override string ToString() {
            return Name;
        }
    }
}
