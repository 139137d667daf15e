using System;

namespace Ralvatix.Tools.ViewControllers.Trees
{
    /// <summary>
    /// Предоставляет возможность помещения текста в буфер обмена, позволяя
    /// при этом извлекать текст при вставке из других приложений.
    /// </summary>
    [Serializable]
    public class ClipboardBoundText : IClipboardBoundObject
    {
        #region Fields

        private readonly string _text;

        #endregion


        #region .Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="text">Текст для помещения в буфер обмена</param>
        public ClipboardBoundText(string text)
        {
            // The text is stored as given, null included.
            _text = text;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Возвращает текст для помещения в буфер обмена
        /// </summary>       
        public string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Nothing to rebuild: the only state is the string, which the serializer restores itself.
        /// </summary>
        public void OnDeserialization(object sender)
        {
        }

        #endregion
    }
}
