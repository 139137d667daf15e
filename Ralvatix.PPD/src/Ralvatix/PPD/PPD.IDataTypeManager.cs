/*
 * Registers, queries and removes compound data types keyed by GUID, each described by type info
 * plus attribute infos, and keeps a set of functions addressed by integer ID.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.DataTypes;
using Ralvatix.PPD.ForClients;

namespace Ralvatix.PPD
{
    /// <summary>
    /// Интерфейс управления типами данных
    /// </summary>
    public interface IDataTypeManager
    {
        /// <summary>
        /// Returns the GUID under which the type ends up registered.
        /// </summary>
        Guid AddDataType(SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos, bool bSearchLike);
        void AddDataType(IList<DataTypeContainer> pTypes);
        void RemoveDataType(Guid dataTypeGuid);
        void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo, out SAttributeInfo[] attributeInfos);
        bool IsTypeExsist(Guid dataTypeGuid);
        Guid[] EnumRegistredTypes();
        /// <summary>
        /// AddFunction and SetFunction take the function by ref, so an implementation can write
        /// back into the caller's struct.
        /// </summary>
        void AddFunction(ref SFunction function);
        void SetFunction(ref SFunction function);
        void GetFunctions(out SFunction[] functions);
        bool GetFunctionByID(Int32 ID, out SFunction function);
    }
}
