namespace Ralvatix.Tools.Scripting
{
    /// <summary>
    /// Класс, содержащий все опознавательные строки кодов
    /// </summary>
    public static class KnownScriptMarks
    {
        /// <summary>
        /// Строка - маркер начала скрипта
        /// </summary>
        public const string BeginOfScriptIdentifier =
            "/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/";

        /// <summary>
        /// Строка - маркер начала локального кода
        /// </summary>
        public const string BeginOfScriptLocalCodeIdentifier =
            "/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/";
        
        /// <summary>
        /// Строка - маркер начала констуктора
        /// </summary>
        public const string BeginOfScriptConstructorIdentifier =
            "/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/";
        
        /// <summary>
        /// Строка - маркер начала деструктора
        /// </summary>
        public const string BeginOfScriptDestructorIdentifier =
            "/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/";
        
        /// <summary>
        /// Строка - маркер начала включенных пакетов
        /// </summary>
        public const string BeginOfScriptUsingIdentifier =
            "/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/";

        /// <summary>
        /// Строка - маркер начала модуля снаружи класса
        /// </summary>
        public const string BeginOfScriptModuleIdentifier =
            "/*{C1169AF4-F8A9-40a3-9317-7C749F1B3715}*/";

        /// <summary>
        /// Строка - маркер конца модуля
        /// </summary>
        public const string EndOfScriptModuleIdentifier =
            "/*{47907735-61BB-480f-A06A-0054C725C41D}*/";
    }
}
