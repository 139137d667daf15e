namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Класс участка скрипта.
    /// </summary>
    public class ScriptSection 
    {
        /// <summary>
        /// Стартовая абсолютная позиция участка скрипта
        /// </summary>
        public int StartPos
        {
            // Absolute position in the whole script where this section starts.
            get;
            set;
        }

        /// <summary>
        /// Конечная абсолютная позиция участка скрипта.
        /// </summary>
        public int EndPos 
        {
            // Absolute position where this section ends. Whether the end is inclusive is not fixed
            // here.
            get;
            set;
        }

        /// <summary>
        /// Код скрипта.
        /// </summary>
        public string Code 
        {
            get;
            set;
        }

        /// <summary>
        /// Имя участка скрипта.
        /// </summary>
        public string PublishName 
        {
            // Name under which the section is published.
            get;
            set;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ScriptSection"/>.
        /// </summary>
        public ScriptSection()
        {
            
        }
    }
}
