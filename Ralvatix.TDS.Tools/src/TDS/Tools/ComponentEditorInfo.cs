/*
 * Serializable value record describing an editor bound to a component: its IDs, display name,
 * platform, and the assembly and type that implement it. Save writes it out as one Editor element.
 */
using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools
{
    [Serializable]
    public struct ComponentEditorInfo
    {
        public Guid EditorId;
        public string Name;
        public Guid ComponentId;
        public string Platform;
        public String AssemblyName;
        public String TypeName;

        /// <summary>
        /// The parameters come in a different order from the fields: both Guids come first, with
        /// the editor ID before the component ID.
        /// </summary>
        public ComponentEditorInfo(
            Guid editorId,
            Guid componentId,
            string name,
            string platform,
            String assemblyName,
            String typeName)
        {
            EditorId     = editorId;
            ComponentId  = componentId;
            Name         = name;
            Platform     = platform;
            AssemblyName = assemblyName;
            TypeName     = typeName;
        }

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement(EDefault.Editor);
            iSaver.WriteAttribute(EDefault.sDllName, AssemblyName);
            iSaver.WriteAttribute(EDefault.sName, Name);
            iSaver.WriteAttribute(EDefault.sPlatform, Platform);
            // TypeName is written under the sClassifer key and ComponentId under vType, so a
            // reader must use these keys, not the field names.
            iSaver.WriteAttribute(EDefault.sClassifer, TypeName);
            iSaver.WriteAttribute(EDefault.vType, ComponentId);
            iSaver.WriteAttribute(EDefault.vID, EditorId);
            iSaver.WriteEndElement();
        }
    }
}
