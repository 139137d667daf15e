/*
 * Holds the header of a compound type: its Guid ID, name, last access time, component Guid and
 * kind. Save writes an STypeInfo element with these as attributes, then nests each attribute
 * description inside it. Load reads the same header, throwing ApplicationException if any value is
 * missing, then turns every child tag into a CompoundAttributeInfo stamped with this type's ID.
 * The attribute list is not kept on the object; the caller passes it in and owns it.
 */
namespace Ralvatix.TDS.Tools.DataTypes
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  //----------------------------------------------------------
  // Namespaces
  //----------------------------------------------------------

  using Ralvatix.Tools.Utilities;
  using Ralvatix.WT.Tools;

  //----------------------------------------------------------
  // Classes
  //----------------------------------------------------------

  [Serializable]
  public sealed class CompoundTypeInfo
  {
    //////////////////////////////////////////////
    // Fields, Properties

    public Guid ID { get; set; }
    public string Name { get; set; }
    public DateTime LastAccess { get; set; }
    public Guid ComponentID { get; set; }
    public ECompoundTypeType CompoundType { get; set; }

    /////////////////////////////////////////////
    // Methods

    public void Save(IDataSaver iSaver, List<CompoundAttributeInfo> attributes)
    {
      iSaver.WriteStartElement(EDefault.STypeInfo);
      //---------------------------------------
      iSaver.WriteAttribute(EDefault.vID, ID);
      iSaver.WriteAttribute(EDefault.sName, Name);
      iSaver.WriteAttribute(EDefault.nLastAccess, LastAccess);
      iSaver.WriteAttribute(EDefault.vComponentID, ComponentID);
      // Stored as an int. Load casts it back, so any integer read becomes an ECompoundTypeType
      // value.
      iSaver.WriteAttribute(EDefault.nType, (int)CompoundType);

      // Written before WriteEndElement, so each attribute element nests inside the type element.
      foreach (CompoundAttributeInfo info in attributes)
        info.Save(iSaver);
      //---------------------------------------
      iSaver.WriteEndElement();
    }

    /// <summary>
    /// Loaded attributes are appended to attributeInfos, so entries already in the list are kept.
    /// Every child tag of iLoader is read as an attribute description.
    /// </summary>
    public void Load(IDataLoadTag iLoader, List<CompoundAttributeInfo> attributeInfos)
    {
      Guid id;
      if (!iLoader.GetAttribute(EDefault.vID, out id))
        throw new ApplicationException();
      ID = id;

      String name;
      if (!iLoader.GetAttribute(EDefault.sName, out name))
        throw new ApplicationException();
      Name = name;

      DateTime lastAccess;
      if (!iLoader.GetAttribute(EDefault.nLastAccess, out lastAccess))
        throw new ApplicationException();
      LastAccess = lastAccess;

      Guid componentID;
      if (!iLoader.GetAttribute(EDefault.vComponentID, out componentID))
        throw new ApplicationException();
      ComponentID = componentID;

      int compoundType;
      if (!iLoader.GetAttribute(EDefault.nType, out compoundType))
        throw new ApplicationException();
      CompoundType = (ECompoundTypeType)compoundType;

      attributeInfos.AddRange(iLoader.Tags.Select(
        attribute => CompoundAttributeInfo.LoadData(attribute, id)));
    }
  }
}
