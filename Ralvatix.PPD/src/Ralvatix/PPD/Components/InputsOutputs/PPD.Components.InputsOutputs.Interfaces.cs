/*
 * Declares the three endpoint contracts for links between components. An input takes an output and
 * receives pushed data points, an output accepts inputs and reports its data type, and a register
 * carries both sides. CRegister implements all three.
 */
using System;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD.Components.InputsOutputs
{
    /// <summary>
    /// Интерфейс объекта входа
    /// </summary>
    public interface IInput
    {
        void ConnectOutput(IOutput iOutput);
        void PokeData(SDataPoint sData);
        Guid ID { get; }
        String GetName();
        Guid GetComponentID();
        String GetComponentUserName();
        void DisconnectOutput(Boolean bSayAboutDeletingToOutput);
    }

    /// <summary>
    /// Интерфейс объекта выхода
    /// </summary>
    public interface IOutput
    {
        bool ConnectInput(IInput pInput);
        /// <summary>
        /// Returns the same pair that CInOutElement stores as DataType and StructType. The GUID
        /// identifies the compound type when the code is ETypeCode.Struct.
        /// </summary>
        void GetDataType(out ETypeCode nType, out Guid vTypeID);
        Guid ID { get; }
        String GetName();
        Guid GetComponentID();
        String GetComponentUserName();
        void DisconnectInput(IInput iInput, Boolean bSayAboutDeletingToInput);
    }

    /// <summary>
    /// Интерфейс объекта регистра
    /// </summary>
    public interface IRegister
    {
        void ConnectOutput(IOutput iOutput);
        void PokeData(SDataPoint sData);
        bool ConnectInput(IInput pInput);
        void GetDataType(out ETypeCode nType, out Guid vTypeID);
        /// <summary>
        /// CRegister implements this ID explicitly, returning its inherited element ID.
        /// </summary>
        Guid ID { get; }
        String GetName();
        Guid GetComponentID();
    }
}
