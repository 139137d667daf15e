using System;
using System.Drawing;
using System.IO;

using Ionic.Zlib;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Imaging
{
    /// <summary>
    /// Механизм визуализации для графических форматов SVGZ (Scalable Vector Graphics compression).
    /// </summary>
    public sealed class Svgz2ImageRenderer : IImageRenderer
    {
        #region Конструкторы

        /// <summary>
        /// Создает новый экземпляр класса <see cref="Svgz2ImageRenderer"/>.
        /// </summary>
        public Svgz2ImageRenderer() { }

        #endregion

        #region Реализация интерфейса IImageRenderer

        /// <summary>
        /// Выполняет визуализацию изображения файла формата SVG, сохраненных в SVGZ формате
        /// из указанного потока <paramref name="fromStream"/>.
        /// </summary>
        /// <param name="fromStream">Поток, содержащий данные изображения формата SVG, сохраненных в SVGZ формате.</param>
        /// <param name="imageFactory">Фабрика для создания заданного графического изображения.</param>
        /// <returns>
        /// Новый экземпляр созданного графического изображения.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>fromStream   - null,</para>
        /// <para>imageFactory - null.</para>
        /// </exception>
        /// <exception cref="ZlibException">
        /// Возникла ошибка при распаковке потока <paramref name="fromStream"/>.
        /// </exception>
        public Image Render(Stream fromStream, ImageRenderer.ImageFactory imageFactory)
        {
            // Ionic's GZipStream, created without leaveOpen, closes fromStream when it is
            // disposed. The caller's stream cannot be read again afterwards.
            using (GZipStream decodeStream = new GZipStream(fromStream, CompressionMode.Decompress))
            {
                // декодирование для формата SVG
                Svg2ImageRenderer renderer = new Svg2ImageRenderer();
                // Rendering finishes inside the using block, because the decompressed data can
                // only be read until decodeStream is disposed.
                return renderer.Render(decodeStream, imageFactory);
            }
        }

        #endregion
    }
}
