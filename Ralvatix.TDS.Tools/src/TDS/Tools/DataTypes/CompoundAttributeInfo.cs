namespace Ralvatix.TDS.Tools.DataTypes
{
  using System;
  using System.Runtime.InteropServices;
  using Ralvatix.Tools.Utilities;
  using Ralvatix.WT.Tools;

  [Serializable]
  public sealed class CompoundAttributeInfo
  {
    ///////////////////////////////////////
    // Fields, Properties
    
    public int ID { get; set; }
    public string Name { get; set; }
    public VarEnum TypeCode { get; set; }
    public Guid DataTypeID { get; set; }
    public bool IsDefault { get; set; }

    //////////////////////////////////////
    // Constructors

    public CompoundAttributeInfo(int id,
                                 string name,
                                 VarEnum type,
                                 bool isDefault)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");

      ID = id;
      Name = name;
      TypeCode = type;
      IsDefault = isDefault;
    }

    public CompoundAttributeInfo(int id,
                                 string name,
                                 VarEnum type,
                                 bool isDefault,
                                 Guid typeID)
      : this(id, name, type, isDefault)
    {
      DataTypeID = typeID;
    }

    private CompoundAttributeInfo()
    {
    }

    /////////////////////////////////////////
    // Methods

    public void Save(IDataSaver iSaver)
    {
      iSaver.WriteStartElement(76);

      iSaver.WriteAttribute(13, ID);
      iSaver.WriteAttribute(14, Name);
      iSaver.WriteAttribute(508, (int)TypeCode);

      // for compatible with old attribute type code
      if (IsDefault)
        iSaver.WriteAttribute(79, IsDefault);

      iSaver.WriteEndElement();
    }

    public void Load(IDataLoadTag iLoader, Guid typeID)
    {
      int id;
      if (!iLoader.GetAttribute(13, out id))
        throw new ApplicationException();
      ID = id;

      string name;
      if (!iLoader.GetAttribute(14, out name))
        throw new ApplicationException();
      Name = name;

      int tempType;
      if (iLoader.ContainsAttributes(508))
      {
        if (!iLoader.GetAttribute(508, out tempType))
          throw new ApplicationException();
        TypeCode = (VarEnum)tempType;
      }
      else
      {
        if (!iLoader.GetAttribute(38, out tempType))
          throw new ApplicationException();     
        TypeCode = Ralvatix.TDS.Tools.TypeUtilities.ConvertEOldTypeCodeToVarEnum((OldTypeCode) tempType);
      }

      DataTypeID = typeID;

      // for compatible with old attribute type code
      if (iLoader.ContainsAttributes(79))
      {
        bool isDefault;
        iLoader.GetAttribute(79, out isDefault);
        IsDefault = isDefault;
      }
    }

    public static CompoundAttributeInfo LoadData(IDataLoadTag iLoader, Guid typeID)
    {
      CompoundAttributeInfo info = new CompoundAttributeInfo();
      info.Load(iLoader, typeID);

      return info;
    }
  }
}
