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
      iSaver.WriteStartElement(82);
      //---------------------------------------
      iSaver.WriteAttribute(12, ID);
      iSaver.WriteAttribute(14, Name);
      iSaver.WriteAttribute(83, LastAccess);
      iSaver.WriteAttribute(84, ComponentID);
      iSaver.WriteAttribute(38, (int)CompoundType);

      foreach (CompoundAttributeInfo info in attributes)
        info.Save(iSaver);
      //---------------------------------------
      iSaver.WriteEndElement();
    }

    public void Load(IDataLoadTag iLoader, List<CompoundAttributeInfo> attributeInfos)
    {
      Guid id;
      if (!iLoader.GetAttribute(12, out id))
        throw new ApplicationException();
      ID = id;

      String name;
      if (!iLoader.GetAttribute(14, out name))
        throw new ApplicationException();
      Name = name;

      DateTime lastAccess;
      if (!iLoader.GetAttribute(83, out lastAccess))
        throw new ApplicationException();
      LastAccess = lastAccess;

      Guid componentID;
      if (!iLoader.GetAttribute(84, out componentID))
        throw new ApplicationException();
      ComponentID = componentID;

      int compoundType;
      if (!iLoader.GetAttribute(38, out compoundType))
        throw new ApplicationException();
      CompoundType = (ECompoundTypeType)compoundType;

      attributeInfos.AddRange(iLoader.Tags.Select(
        attribute => CompoundAttributeInfo.LoadData(attribute, id)));
    }
  }
}
