using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    public class CodePosition
    {
        /// <summary>
        /// Имя скрипта с позицией
        /// </summary>
        public string ScriptFullName { get; set; }

        /// <summary>
        /// номер текущей линии
        /// </summary>
        public int LineNo { get; set; }

        /// <summary>
        /// тип скрипта, где находится позиция
        /// </summary>
        public ScriptCodePart CodePart { get; set; }

        /// <summary>
        /// Файл кода, к которому относится позиция
        /// </summary>
        public string CodeFilePath { get; set; }

        /// <summary>
        /// Id скрипт-модуля, в котором находится позиция
        /// </summary>
        public Guid ModuleId
        {
            get;
            set;
        }

        public Guid CompileModuleId { get; set; }

        /// <summary>
        /// Очистить
        /// </summary>
        public void Clean()
        {
            // -1 and Unknown mark the position as empty; ScriptFullName and CompileModuleId are
            // not reset.
            LineNo = -1;
            CodePart = ScriptCodePart.Unknown;
            CodeFilePath = "";
            ModuleId = Guid.Empty;
        }
    }
}
