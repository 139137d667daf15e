using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Положение каретки
    /// </summary>
    public class CarretPositionEventArgs : EventArgs
    {
        /// <summary>
        /// Overtype carries the editor's insert or overwrite indicator as text.
        /// </summary>
        public CarretPositionEventArgs(int line, int column, string overtype)
        {
            Line = line;
            Column = column;
            Overtype = overtype;
        }

        /// <summary>
        /// Номер строки, где находится каретка.
        /// </summary>
        public int Line { get; set; }

        /// <summary>
        /// Позиция каретки.
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// Закладка вместо вставки(для C# не задается).
        /// </summary>
        public string Overtype { get; set; }
    }
}
