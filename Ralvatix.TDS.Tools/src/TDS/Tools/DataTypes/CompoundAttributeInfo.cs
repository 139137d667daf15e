/*
 * Describes one attribute of a compound type: its integer ID, name, VarEnum type code, the Guid of
 * the type that owns it, and a default flag. Save writes the attribute as a single element through
 * IDataSaver, and Load reads it back through IDataLoadTag. Load accepts either the current
 * VarEnumType attribute or the older nType code, which it converts. DataTypeID is never written by
 * Save; whoever loads the attribute supplies it.
 */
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

    /// <summary>
    /// The four-argument constructor leaves DataTypeID at Guid.Empty. This overload chains to it
    /// and then sets DataTypeID.
    /// </summary>
    public CompoundAttributeInfo(int id,
                                 string name,
                                 VarEnum type,
                                 bool isDefault,
                                 Guid typeID)
      : this(id, name, type, isDefault)
    {
      DataTypeID = typeID;
    }

    /// <summary>
    /// Used only by LoadData, so that an instance read from storage is filled entirely by Load.
    /// </summary>
    private CompoundAttributeInfo()
    {
    }

    /////////////////////////////////////////
    // Methods

    public void Save(IDataSaver iSaver)
    {
      iSaver.WriteStartElement(EDefault.SAttributeInfo);

      iSaver.WriteAttribute(EDefault.nID, ID);
      iSaver.WriteAttribute(EDefault.sName, Name);
      // TypeCode is stored as its integer value. IsDefault is written only when it is true, so an
      // absent bIsDefault reads back as false.
      iSaver.WriteAttribute(EDefault.VarEnumType, (int)TypeCode);

      // for compatible with old attribute type code
      if (IsDefault)
        iSaver.WriteAttribute(EDefault.bIsDefault, IsDefault);

      iSaver.WriteEndElement();
    }

    /// <summary>
    /// Missing ID or name throws ApplicationException. Properties assigned before the failing read
    /// keep their new values.
    /// </summary>
    public void Load(IDataLoadTag iLoader, Guid typeID)
    {
      int id;
      if (!iLoader.GetAttribute(EDefault.nID, out id))
        throw new ApplicationException();
      ID = id;

      string name;
      if (!iLoader.GetAttribute(EDefault.sName, out name))
        throw new ApplicationException();
      Name = name;

      int tempType;
      if (iLoader.ContainsAttributes(EDefault.VarEnumType))
      {
        // Newer data carries VarEnumType, which is cast straight back to VarEnum.
        if (!iLoader.GetAttribute(EDefault.VarEnumType, out tempType))
          throw new ApplicationException();
        TypeCode = (VarEnum)tempType;
      }
      else
      {
        // Otherwise the value is read from nType, treated as an OldTypeCode and converted to
        // VarEnum.
        if (!iLoader.GetAttribute(EDefault.nType, out tempType))
          throw new ApplicationException();     
        TypeCode = Ralvatix.TDS.Tools.TypeUtilities.ConvertEOldTypeCodeToVarEnum((OldTypeCode) tempType);
      }

      // Comes from the caller, because the stored element holds no type Guid.
      DataTypeID = typeID;

      // for compatible with old attribute type code
      if (iLoader.ContainsAttributes(EDefault.bIsDefault))
      {
        // IsDefault changes only when the attribute is present; a fresh instance otherwise keeps
        // false.
        bool isDefault;
        iLoader.GetAttribute(EDefault.bIsDefault, out isDefault);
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
