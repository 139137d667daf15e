/*
 * Holds one function record (ID, name, system flag, description) and writes or reads it as a
 * Function element through IDataSaver and IDataLoadTag. The system flag is stored under the
 * Authorize property.
 */
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.DataTypes {
   
  public struct SFunction {

    public int FunctionID;
    public string Name;
    public bool System;
    public string Description;


    public SFunction(int nFuncID, string sName, bool bSystem, string sDesc) {
      FunctionID = nFuncID;
      Name = sName;
      System = bSystem;
      Description = sDesc;
    }

    public SFunction(IDataLoadTag iLoader) {
      // A struct constructor must assign every field before calling an instance method. Defaults
      // are therefore set first, and Load then overwrites them.
      FunctionID = -1;
      Name = string.Empty;
      System = false;
      Description = string.Empty;
      Load(iLoader);
    }

    public void Save(IDataSaver iSaver) { 
      iSaver.WriteStartElement((int)ETags.Function);
      iSaver.WriteAttribute((int)EProperties.FunctionID, FunctionID);
      iSaver.WriteAttribute((int)EProperties.Name, Name);
      iSaver.WriteAttribute((int)EProperties.Authorize, System);
      iSaver.WriteAttribute((int)EProperties.Description, Description);
      iSaver.WriteEndElement();
    }

    public void Load(IDataLoadTag iLoader) {
      iLoader.GetAttribute((int)EProperties.FunctionID, out FunctionID);
      iLoader.GetAttribute((int)EProperties.Name, out Name);
      iLoader.GetAttribute((int)EProperties.Authorize, out System);
      iLoader.GetAttribute((int)EProperties.Description, out Description);
    }
  }
}
