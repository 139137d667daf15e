using System;
using System.Drawing;
using System.IO;

using SharpVectors.Dom.Svg;
using SharpVectors.Renderers.Forms;
using SharpVectors.Renderers.Gdi;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Imaging
{
    /// <summary>
    /// Механизм визуализации для графических форматов SVG (Scalable Vector Graphics).
    /// </summary>
    public sealed class Svg2ImageRenderer : IImageRenderer
    {
        #region Конструкторы

        /// <summary>
        /// Создает новый экземпляр класса <see cref="Svg2ImageRenderer"/>.
        /// </summary>
        public Svg2ImageRenderer()
        { }

        #endregion

        #region Реализация интерфейса IImageRenderer

        /// <summary>
        /// Выполняет визуализацию изображения файла формата SVG
        /// из указанного потока <paramref name="fromStream"/>.
        /// </summary>
        /// <param name="fromStream">Поток, содержащий данные изображения формата SVG.</param>
        /// <param name="imageFactory">Фабрика для создания заданного графического изображения.</param>
        /// <returns>
        /// Новый экземпляр созданного графического изображения.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>fromStream   - null,</para>
        /// <para>imageFactory - null.</para>
        /// </exception>
        public Image Render(Stream fromStream, ImageRenderer.ImageFactory imageFactory)
        {
            Constraints.ParameterNotNull(fromStream, "fromStream");
            Constraints.ParameterNotNull(imageFactory, "imageFactory");

            // Создаем графический рендерер GDI+
            GdiGraphicsRenderer renderer = new GdiGraphicsRenderer();
            // The window starts at 0 by 0. It is resized only after the document is loaded and its
            // size is known.
            SvgPictureBoxWindow pictureWindow = new SvgPictureBoxWindow(0, 0, renderer);

            // Создаем SVG документ
            SvgDocument svgDocument = new SvgDocument(pictureWindow);
            // The document must be loaded before RootElement can give its width and height.
            svgDocument.Load(fromStream);

            // Width and height are truncated to whole pixels; for example, 120.9 by 40.5 gives 120
            // by 40.
            Size imageSize = new Size((int) svgDocument.RootElement.Width.BaseVal.Value,
                (int) svgDocument.RootElement.Height.BaseVal.Value);

            // The image comes from the caller's factory and is returned to the caller, who owns
            // it.
            Image image = imageFactory(imageSize);

            // Размер окна задается по размеру изображения
            pictureWindow.Resize(imageSize.Width, imageSize.Height);

            // Отрисовка
            using (GdiGraphicsWrapper graphicsWrapper = GdiGraphicsWrapper.FromImage(image, true))
            {
                renderer.GraphicsWrapper = graphicsWrapper;
                // Drawing happens only after GraphicsWrapper is bound to the image, so the document is
                // drawn onto the returned picture.
                renderer.Render(pictureWindow.Document);
            }

            return image;
        }

        #endregion
    }
}
