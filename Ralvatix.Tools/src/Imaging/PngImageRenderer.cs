using System;
using System.Drawing;
using System.IO;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Imaging
{
    /// <summary>
    /// Механизм визуализации для формата PNG (Portable Network Graphics).
    /// </summary>
    public sealed class PngImageRenderer : IImageRenderer
    {
        #region Конструкторы

        /// <summary>
        /// Создает новый экземпляр класса <see cref="PngImageRenderer"/>.
        /// </summary>
        public PngImageRenderer() { }

        #endregion
        #region Реализация интерфейса IImageRenderer

        /// <summary>
        /// Выполняет визуализацию изображения файла формата PNG
        /// из указанного потока <paramref name="stream"/>.
        /// </summary>
        /// <param name="stream">Поток, содержащий данные изображения формата PNG.</param>
        /// <param name="imageFactory">Фабрика для создания заданного графического изображения.</param>
        /// <returns>
        /// Новый экземпляр созданного графического изображения.
        /// </returns>
        /// <remarks>
        /// Класс реализует интерфейс <see cref="IImageRenderer"/>
        /// для форматов PNG изображения.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// <para>stream       - null.</para>
        /// </exception>
        public Image Render(Stream stream, ImageRenderer.ImageFactory imageFactory)
        {
            // GDI+ decodes the stream as it finds it, so any format GDI+ can read is accepted
            // here, not only PNG. A stream with no readable image makes the constructor throw
            // ArgumentException.
            return new Bitmap(stream);
        }

        #endregion
    }
}
