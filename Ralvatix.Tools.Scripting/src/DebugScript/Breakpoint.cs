/*
 * Describes a script breakpoint by code part, line, module id, on/off state and algorithm name and
 * id, and stores it in two ways: .NET ISerializable with named keys, and a versioned positional
 * stream through ICustomSerializable. Equality compares all six properties, so breakpoints are
 * found in lists by content. Clone gives a shallow copy, and ToString builds a short
 * comma-separated label.
 */
using System;
using System.Runtime.Serialization;

using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Точка останова в скрипте
    /// </summary>
    [Serializable]
    public class Breakpoint : ISerializable, ICustomSerializable,  ICloneable
    {
        /// <summary>
        /// Written first by Serialize. Deserialize reads the fields only when the stored tag equals
        /// 1.
        /// </summary>
        private const int Version = 1;

        public Breakpoint()
        {

        }

        #region Breakpoint Serializable

        /// <summary>
        /// Values are read by key, so their order here need not follow GetObjectData.
        /// </summary>
        public Breakpoint(SerializationInfo info, StreamingContext context)
        {
            State = SerializationUtilities.GetValue<bool>(info, "State");
            CodePart = SerializationUtilities.GetValue<ScriptCodePart>(info, "CodePart");
            LineNumber = SerializationUtilities.GetValue<int>(info, "LineNumber");
            ScriptModuleId = SerializationUtilities.GetValue<Guid>(info, "ScriptModuleId");
            AlgorithmName = SerializationUtilities.GetValue<string>(info, "AlgorithmName");       
            AlgorithmId = SerializationUtilities.GetValue<Guid>(info, "AlgorithmId");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("State", State);
            info.AddValue("CodePart", CodePart);
            info.AddValue("LineNumber", LineNumber);
            info.AddValue("ScriptModuleId", ScriptModuleId);
            info.AddValue("AlgorithmName", AlgorithmName); 
            info.AddValue("AlgorithmId", AlgorithmId);
        }

        #endregion

        /// <summary>
        /// Состояние 
        /// </summary>
        public bool State { get; set; }

        /// <summary>
        /// Часть скрипта к которой привязан BreakPoint
        /// </summary>
        public ScriptCodePart CodePart { get; set; }

        /// <summary>
        /// Номер линии с которой будет осуществлен вход
        /// </summary>
        public int LineNumber { get; set; }

        /// <summary>
        /// Глобальный идентификатор скриптового модуля к которому прикреплен Breakpoint
        /// </summary>
        public Guid ScriptModuleId { get; set; }

        /// <summary>
        /// Полное имя алгоритма где установлен Breakpoint
        /// </summary>
        public string AlgorithmName { get; set; }

        /// <summary>
        /// Глобальный идентификатор объекта где установлен breakpoint.
        /// </summary>
        public Guid AlgorithmId { get; set; }

        #region ICustomSerializable Members

        /// <summary>
        /// Сериализовать.
        /// </summary>
        /// <param name="serializer">Сериализатор.</param>
        public void Serialize( ICustomSerializer serializer )
        {
            Constraints.CheckNotNull( serializer, "serializer" );

            // The order of these writes is the stream format. Deserialize reads the same values in
            // the same order, with State placed between the module id and the algorithm name in
            // both.
            serializer.Write( Version );
            serializer.Write( (int)CodePart );
            serializer.Write( LineNumber );                                  
            CustomSerializerHelper.WriteGuid(serializer, ScriptModuleId);
            serializer.Write(State);
            serializer.Write( AlgorithmName );
            CustomSerializerHelper.WriteGuid(serializer, AlgorithmId);
        }

        /// <summary>
        /// Десериализовать.
        /// </summary>
        /// <param name="deserializer">Десериализатор.</param>
        public void Deserialize( ICustomDeserializer deserializer )
        {
            Constraints.CheckNotNull( deserializer, "deserializer" );

            int version = deserializer.ReadInt32();

            // For any other version, only the leading integer is consumed and every property keeps
            // its current value.
            if( version == 1  )
            {

                // CodePart is stored as its integer value, so renumbering ScriptCodePart members
                // changes how stored breakpoints are read back.
                CodePart = (ScriptCodePart)deserializer.ReadInt32();
                LineNumber = deserializer.ReadInt32();
                ScriptModuleId = CustomSerializerHelper.ReadGuid(deserializer);
                State = deserializer.ReadBoolean();
                AlgorithmName = deserializer.ReadString();
                AlgorithmId = CustomSerializerHelper.ReadGuid(deserializer);
            }

        }

        #endregion        

        public override bool Equals(object obj)
        {
            // An 'as' cast, so a non-Breakpoint argument gives null and the result is false.
            Breakpoint breakpoint = obj as Breakpoint; 

            // All six properties must match. Two breakpoints that differ only in State are not
            // equal, so toggling a breakpoint changes which list entry it matches.
            return breakpoint != null &&
                   breakpoint.LineNumber == LineNumber &&
                   breakpoint.ScriptModuleId == ScriptModuleId &&
                   breakpoint.CodePart == CodePart &&
                   breakpoint.State == State &&
                   breakpoint.AlgorithmName == AlgorithmName &&
                   breakpoint.AlgorithmId == AlgorithmId;
        }

        public override int GetHashCode()
        {
            // AlgorithmId is compared in Equals but left out of the hash, which is allowed; a null
            // AlgorithmName contributes zero here.
            return CodePart.GetHashCode() ^ 
                   LineNumber.GetHashCode() ^ 
                   ScriptModuleId.GetHashCode() ^
                   State.GetHashCode()^
                   (AlgorithmName != null ? AlgorithmName.GetHashCode() : 0);
        }

        public object Clone()
        {
            // All fields are value types or strings, which cannot be changed, so the shallow copy
            // shares nothing that can be altered through the original.
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            // The label ends with the last dot-separated part of AlgorithmName. For "A.B.Calc" the
            // tail is ",Calc"; with a null name nothing is appended.
            string[] tok = AlgorithmName != null ? AlgorithmName.Split('.') : new string[0];
            string algorName = string.Empty;
            if (tok.Length > 0)
            {
                algorName = "," + tok[tok.Length - 1];
            }
            return ScriptModuleId +"," +CodePart +"," + LineNumber + "," + State.ToString() + algorName;
        }        
    }
}
