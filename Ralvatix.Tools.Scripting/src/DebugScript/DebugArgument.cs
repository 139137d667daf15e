namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Информация об аргументе.
    /// </summary>
    public struct DebugArgument
    {
        /// <summary>
        /// Имя аргумента.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Полное имя типа аргумента.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Значение аргумента.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Часть скрипта в котором находится аргумент.
        /// </summary>
        public ScriptCodePart CodePart { get; set; }

        /// <summary>
        /// Путь к файлу, в котором находится объявление аргумента.
        /// </summary>
        public string CodeFilePath { get; set; }
    }
}
