/*
 * Declares operations to add, remove and read compound data types with their attribute arrays, and
 * to add, update and list functions, returning results through out parameters.
 */
using Ralvatix.TDS.Tools.DataTypes;
using System;

namespace Ralvatix.PPD.DataTypes {
    public interface IDataTypeDBManager {

        void AddDataType(SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos);

        void RemoveDataType(Guid dataTypeGuid);

        void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo, out SAttributeInfo[] attributeInfos);

        void GetAllDataTypeGuid(out Guid[] dataTypeGuids);

        /// <summary>
        /// The function is passed by ref, so an implementation can change the caller's value.
        /// </summary>
        void AddFunction(ref SFunction function);

        void SetFunction(ref SFunction function);

        void GetFunctions(out SFunction[] functions);
    }
}
