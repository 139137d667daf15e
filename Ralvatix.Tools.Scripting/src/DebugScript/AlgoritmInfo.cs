/*
 * Holds two strings for an algorithm, its full name and its name in a script, and carries both
 * through .NET ISerializable serialization under fixed string keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    [Serializable]
    public class AlgoritmInfo : ISerializable
    {
        public AlgoritmInfo()
        {
            
        }

        #region DebugGlobals Serializable

        /// <summary>
        /// Deserialization constructor. The keys read here must match the ones GetObjectData
        /// writes, because SerializationInfo finds values by key, not by position.
        /// </summary>
        public AlgoritmInfo(SerializationInfo info, StreamingContext context)
        {
            FullName = SerializationUtilities.GetValue<string>(info, "FullName");
            NameInScript = SerializationUtilities.GetValue<string>(info, "NameInScript");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FullName", FullName);
            info.AddValue("NameInScript", NameInScript);
        }

        #endregion

        /// <summary>
        /// Полное имя алгоритма
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Имя алгоритма в скрипте
        /// </summary>
        public string NameInScript { get; set; }
    }
}
