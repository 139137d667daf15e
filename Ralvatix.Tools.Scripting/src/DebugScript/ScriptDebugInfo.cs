/*
 * Holds the debug information for every script as one list of ScriptInfo, written and read through
 * ISerializable under the single key "ScriptsInfo".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Упрощённый класс для соханения информации об исходных файлах
    /// </summary>
    [XmlRoot]
    [Serializable]
    public class ScriptDebugInfo :ISerializable
    {
        /// <summary>
        /// Информация отладки всех сценариев
        /// </summary>
        public List<ScriptInfo> ScriptsInfo { get; set; }

        #region ISerializable

        /// <summary>
        /// Конструктор десериализации
        /// </summary>
        public ScriptDebugInfo(SerializationInfo info, StreamingContext context)
        {
            ScriptsInfo = info.GetValueOrDefault<List<ScriptInfo>>("ScriptsInfo", new List<ScriptInfo>());
        }

        /// <summary>
        /// Заполнить данные сериализации
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ScriptsInfo", ScriptsInfo);
        }

        #endregion

        /// <summary>
        /// Starts with an empty list, so ScriptsInfo is not null after parameterless construction,
        /// which XML serialization also relies on.
        /// </summary>
        public ScriptDebugInfo()
        {
            ScriptsInfo = new List<ScriptInfo>();
        }

        /// <summary>
        /// Stores the given list itself, not a copy, and a null argument is kept as null.
        /// </summary>
        public ScriptDebugInfo(List<ScriptInfo> scrsInfo)
        {
            ScriptsInfo = scrsInfo;
        }
    }
}
