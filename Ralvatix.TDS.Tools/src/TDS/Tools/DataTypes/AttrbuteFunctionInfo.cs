namespace Ralvatix.TDS.Tools.DataTypes
{
  using System;
  using Ralvatix.Tools.Utilities;
  using Ralvatix.WT.Tools;

  public sealed class AttrbuteFunctionInfo: ISaveLoad
  {
    /// <summary>
    /// Tag identifier.
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    /// Tag name.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Is it a system tag.
    /// </summary>
    public bool IsSystem { get; private set; }

    /// <summary>
    /// Tag description.
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    /// <param name="id">The value of <see cref="ID"/> property.</param>
    /// <param name="name">The value of <see cref="Name"/> property.</param>
    /// <param name="isSystem">The value of <see cref="IsSystem"/> property.</param>
    /// <param name="description">The value of <see cref="Description"/> property.</param>
    public AttrbuteFunctionInfo(int id, string name, bool isSystem, string description)
    {
      Constraints.CheckNotNullOrEmpty(name, "name");
      Constraints.CheckNotNullOrEmpty(description, "description");

      ID = id;
      Name = name;
      IsSystem = isSystem;
      Description = description;
    }

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    private AttrbuteFunctionInfo()
    {
    }

    #region Static Methods

    public static AttrbuteFunctionInfo LoadInfo(IDataLoadTag tag)
    {
      AttrbuteFunctionInfo info = new AttrbuteFunctionInfo();
      info.Load(tag);

      return info;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Saves settings system tag.
    /// </summary>
    /// <param name="iSaver">Saver xml document.</param>
    public void Save(IDataSaver iSaver)
    {
      iSaver.WriteStartElement(EDefault.Function);

      iSaver.WriteAttribute(EDefault.nID, ID);
      iSaver.WriteAttribute(EDefault.sName, Name);
      iSaver.WriteAttribute(EDefault.System, IsSystem);
      iSaver.WriteAttribute(EDefault.sDescription, Description);

      iSaver.WriteEndElement();
    }

    /// <summary>
    /// Loads settings system tag.
    /// </summary>
    /// <param name="iLoader">Loader tag.</param>
    public void Load(IDataLoadTag iLoader)
    {
      int id;
      if (!iLoader.GetAttribute(EDefault.nID, out id))
        throw new ApplicationException();
      ID = id;

      string name;
      if (!iLoader.GetAttribute(EDefault.sName, out name))
        throw new ApplicationException();
      Name = name;

      bool isSystem;
      if (!iLoader.GetAttribute(EDefault.System, out isSystem))
        throw new ApplicationException();
      IsSystem = isSystem;

      string description;
      if (!iLoader.GetAttribute(EDefault.sDescription, out description))
        throw new ApplicationException();
      Description = description;
    }

    #endregion
  }
}
