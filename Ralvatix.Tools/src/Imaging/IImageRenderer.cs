using System.IO;
using System.Drawing;

namespace Ralvatix.Tools.Imaging
{
    /// <summary>
    /// Объект для отрисовки изображений из потока.
    /// </summary>
    public interface IImageRenderer
    {
        /// <summary>
        /// Метод для отрисовки изображения из потока.
        /// </summary>
        /// <param name="stream">Поток данных для отрисовки изображения.</param>
        /// <param name="imageFactory">Фабрика для генерации изображений.</param>
        Image Render(Stream stream, ImageRenderer.ImageFactory imageFactory);
    }
}
