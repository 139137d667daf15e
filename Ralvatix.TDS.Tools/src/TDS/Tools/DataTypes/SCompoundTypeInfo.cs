/*
 * Describes a compound data type (its GUID, name, last access time, component GUID and kind). Save
 * and Load write and read it together with its attributes as one DataType element whose children
 * are SAttributeInfo elements. Load returns the attributes separately and stamps each one with
 * this type's vID.
 */
namespace Ralvatix.TDS.Tools.DataTypes {

using System;
using System.Collections.Generic;
using Ralvatix.WT.Tools;


public enum ECompoundTypeType {
  TTO_UDT,
  TTO_Structure,
  TTO_Class
};

[Serializable]
public struct SCompoundTypeInfo {
  public Guid vID;
  private string m_sName;
  public DateTime nLastAccess;
  public Guid vComponentID;
  public ECompoundTypeType Type;

  public string sName {
    get { return m_sName; }
    set {  
      // Keeps at most 254 characters; for example, a 300-character name stores only its first 254.
      // A null value throws when Length is read.
      if (value.Length > 254) { // DB Field Max Length is 255
        m_sName = value.Substring(0, 254);
      } else {
        m_sName = value;
      }
    }
  }

  public void Save(IDataSaver iSaver, SAttributeInfo[] pAttributes) {
    iSaver.WriteStartElement((int) ETags.DataType);

    iSaver.WriteAttribute((int) EProperties.TypeID, vID);
    iSaver.WriteAttribute((int) EProperties.Name, m_sName);
    iSaver.WriteAttribute((int) EProperties.LastAccess, nLastAccess);
    iSaver.WriteAttribute((int) EProperties.ComponentID, vComponentID);
    iSaver.WriteAttribute((int) EProperties.Type, (int) Type);

    // Attributes are written inside the DataType element after its own properties, so Load can
    // read them back as child tags.
    foreach (SAttributeInfo i in pAttributes) {
      i.Save(iSaver);
    }

    iSaver.WriteEndElement();
  }

  public void Load(IDataLoadTag iLoader, out SAttributeInfo[] attributeInfos) {

    iLoader.GetAttribute((int)EProperties.TypeID, out vID);
    // Writes the backing field directly, so a loaded name bypasses the 254-character cut in the
    // sName setter.
    iLoader.GetAttribute((int)EProperties.Name, out m_sName);
    iLoader.GetAttribute((int)EProperties.LastAccess, out nLastAccess);
    iLoader.GetAttribute((int)EProperties.ComponentID, out vComponentID);
    int nType;
    iLoader.GetAttribute((int)EProperties.Type, out nType);
    // Cast to the enum without a range check.
    Type = (ECompoundTypeType) nType;

    List<SAttributeInfo> cValues = new List<SAttributeInfo>();

    // vID must be loaded above before this loop because each child needs it. List.Add copies the
    // struct, so Load has to run before Add.
    foreach (IDataLoadTag iChildLoader in iLoader.Tags) {
      SAttributeInfo cInfo = new SAttributeInfo();
      cInfo.Load(iChildLoader, vID);
      cValues.Add(cInfo);
    }

    attributeInfos = cValues.ToArray();
  }
} // SCompoundTypeInfo


} // namespace
