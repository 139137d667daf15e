/*
 * Describes one attribute of a data type and writes it to, or reads it from, a tagged data stream.
 * Save emits a single element carrying the name, type code, identifier and default flag as
 * attributes, and Load reads the same attributes back from such an element.
 */
using Ralvatix.TDS.Tools;
using Ralvatix.WT.Tools;

namespace Ralvatix.PPD.DataTypes
{
    public struct AttributeInfo
    {
        public string sName;
        public ETypeCode nType;
        public int nId;
        public bool bIsDefault;

        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteStartElement((WData)NameTag.DataTypeAttribute);
            iSaver.WriteAttribute((WData)NameTag.Name, sName);
            iSaver.WriteAttribute((WData)NameTag.Type, (int)nType);
            iSaver.WriteAttribute((WData)NameTag.Identifier, nId);
            iSaver.WriteAttribute((WData)WData.bIsDefault, bIsDefault);
            iSaver.WriteEndElement();
        }
        public void Load(IDataLoadTag iLoader)
        {
            iLoader.GetAttribute((WData)NameTag.Name, out sName);

            // Save writes the type code as an int, but Load reads it through a short before
            // casting to ETypeCode, so any stored code has to fit the short range.
            short nArg;
            iLoader.GetAttribute((WData)NameTag.Type, out nArg);
            nType = (ETypeCode)nArg;

            iLoader.GetAttribute((WData)NameTag.Identifier, out nId);
            iLoader.GetAttribute((WData)WData.bIsDefault, out bIsDefault);
        }
    }
}
