using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Информация, сохраняемая по каждому исходному файлу
    /// </summary>
    [Serializable]
    public class ScriptInfo : ISerializable
    {
        /// <summary>
        /// Идентификатор модуля сценария, для которого сохраняется информация.
        /// </summary>
        public Guid ScriptModuleId { get; set; }

        /// <summary>
        /// Идентификатор объкта скомпилированного модуля сценария
        /// </summary>
        public Guid CompileScriptModuleId { get; set; }
        /// <summary>
        /// Полный список имен исходных файлов
        /// </summary>
        public List<AlgoritmInfo> ScriptsFullNames { get; set; }

        /// <summary>
        /// Путь к сохненному исходному файлу.
        /// </summary>
        public string SourceFilePath { get; set; }

        /// <summary>
        /// Список аргументов отладки.
        /// </summary>
        public List<ArgumentInfo> ArgumentsList { get; set; }

        /// <summary>
        /// Список точек остановки отладки.
        /// </summary>
        public List<Breakpoint> BreakpointsList { get; set; }

        #region ISerializable

        /// <summary>
        /// Leaves every list null. Only the deserialization constructor fills in empty lists.
        /// </summary>
        public ScriptInfo()
        {
        }

        /// <summary>
        /// Конструктор десериализации
        /// </summary>
        public ScriptInfo(SerializationInfo info, StreamingContext context)
        {
            // The two ids use GetValue with no default, so data without them fails to load.
            ScriptModuleId = info.GetValue<Guid>("ScriptModuleId");
            CompileScriptModuleId = info.GetValue<Guid>("CompileScriptModuleId");
            // Missing lists come back empty, so data saved without these entries still loads.
            ScriptsFullNames = info.GetValueOrDefault<List<AlgoritmInfo>>("ScriptsFullNames", new List<AlgoritmInfo>());
            // SourceFilePath is read with GetString and may come back null.
            SourceFilePath = info.GetString("SourceFilePath");
            ArgumentsList = info.GetValueOrDefault<List<ArgumentInfo>>("ArgumentsList", new List<ArgumentInfo>());
            BreakpointsList = info.GetValueOrDefault<List<Breakpoint>>("BreakpointsList", new List<Breakpoint>());
        }

        /// <summary>
        /// Заполнить данные сериализации
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key names must match the deserialization constructor exactly. They are the
            // stored format.
            info.AddValue("ScriptModuleId", ScriptModuleId);
            info.AddValue("CompileScriptModuleId", CompileScriptModuleId);
            info.AddValue("ScriptsFullNames", ScriptsFullNames);
            info.AddValue("SourceFilePath", SourceFilePath);
            info.AddValue("ArgumentsList", ArgumentsList);
            info.AddValue("BreakpointsList", BreakpointsList);
        }
        #endregion
    }
}
