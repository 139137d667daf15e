using System;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Параметр события вызываемого из редактора, при определенных действиях,
    /// таких как удаление или переименование для дальнейшего отлова этого события
    /// пользовательским кодом.
    /// </summary>
    public class EditorManagerEventArgs : EventArgs {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="caller">Наименование вызывающей функции или любая строка характеризующая вызов.</param>
        /// <param name="obj">Параметры события, зависят от редактора.</param>
        public EditorManagerEventArgs(string caller, object obj) {
            // Objects' shape is defined by each editor, so handlers must check its type before
            // casting.
            Caller = caller;
            Objects = obj;
        }

        public string Caller { get; private set; }

        public object Objects { get; private set; } = null;
    }
}
