/*
 * Describes a script argument by module id, name, script name and its own id, and round-trips
 * these four values through .NET ISerializable under fixed string keys.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Информация о аргументе
    /// </summary>
    [Serializable]
    public class ArgumentInfo : ISerializable
    {
        public ArgumentInfo()
        {
            
        }

        #region Serializable

        /// <summary>
        /// Deserialization constructor. Each key read here matches one written in GetObjectData, so
        /// renaming a key on one side alone breaks the reading of stored data.
        /// </summary>
        public ArgumentInfo(SerializationInfo info, StreamingContext context)
        {
            ScriptModuleId = SerializationUtilities.GetValue<Guid>(info, "ScriptModuleId");
            Name = SerializationUtilities.GetValue<string>(info, "Name");
            NameForScript = SerializationUtilities.GetValue<string>(info, "NameForScript");
            Id = SerializationUtilities.GetValue<Guid>(info, "Id");
        }

        /// <summary>
        /// SerializationInfo matches values by key, so the order of these AddValue calls does not
        /// matter; only the four key strings tie this method to the constructor above.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ScriptModuleId", ScriptModuleId);
            info.AddValue("Name", Name);
            info.AddValue("NameForScript", NameForScript);
            info.AddValue("Id", Id);
        }

        #endregion

        /// <summary>
        /// Id скриптового модуля
        /// </summary>
        public Guid ScriptModuleId { get; set; }

        /// <summary>
        /// Имя аргумента
        /// </summary>
        public string Name{ get; set; }

        /// <summary>
        /// Имя аргумента в скрипте
        /// </summary>
        public string NameForScript { get; set; }

        /// <summary>
        /// Id аргумента для скрипта
        /// </summary>
        public Guid Id { get; set; }
    }
}
