using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Imaging
{
    /// <summary>
    /// Класс-утилита для выполнения операций с графическими изображениями.
    /// </summary>
    public static class ImageUtilities
    {
        #region Типы данных
        /// <summary>
        /// Функция преобразования изображения в массив байт.
        /// </summary>
        /// <param name="image">Изображение.</param>
        /// <returns>
        /// Массив байт, представляющий заданное изображение или null.
        /// </returns>
        public delegate byte[] ImageToByteArrayConverterDelegate(Image image);
        #endregion

        #region Конструкторы

        /// <summary>
        /// Static field initializers run before this body, so _converters already exists here even
        /// though it is declared below.
        /// </summary>
        static ImageUtilities()
        {
            RegisterConverter(typeof(Metafile), MetafileToByteArrayInternal);
            RegisterConverter(typeof(Bitmap), BitmapToByteArrayInternal);
        }

        #endregion
        #region Поля

        /// <summary>
        /// Keyed by the exact runtime type; ImageToByteArray does not look through base types.
        /// </summary>
        private static readonly Dictionary<Type, ImageToByteArrayConverterDelegate> _converters =
            new Dictionary<Type, ImageToByteArrayConverterDelegate>();

        #endregion
        #region Методы
        /// <summary>
        /// Добавляет конвертер для преобразования изображения
        /// в последовательность байт заданного типа.
        /// </summary>
        /// <param name="imageType">Тип, представляющий изображение.</param>
        /// <param name="converter">Конвертер, выполняющий преобразование изображения в последовательность байти.</param>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="imageType"/> равен null или
        /// Параметр <paramref name="converter"/> равен null.
        /// </exception>
        public static void RegisterConverter(Type imageType, ImageToByteArrayConverterDelegate converter)
        {
            Constraints.ParameterNotNull(imageType, "imageType");
            Constraints.ParameterNotNull(converter, "converter");

            // Registering a type again replaces its converter, so the defaults can be overridden.
            if (_converters.ContainsKey(imageType))
            {
                _converters[imageType] = converter;
            }
            else
            {
                _converters.Add(imageType, converter);
            }
        }

        private static byte[] BitmapToByteArrayInternal(Image image)
        {
            MemoryStream memoryStream = new MemoryStream();
            // Saves in the image's own RawFormat, so an image loaded from PNG comes back as PNG
            // bytes. An in-memory bitmap has no encoder for its RawFormat and is saved as PNG.
            ImageFormat format = image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid
                ? ImageFormat.Png
                : image.RawFormat;
            image.Save(memoryStream, format);
            return memoryStream.ToArray();
        }

        private static byte[] MetafileToByteArrayInternal(Image image)
        {
            // Получение фактического размера картинки
            GraphicsUnit gunit = GraphicsUnit.Pixel;
            // Bounds in pixels may start away from the origin, and they are shifted to 0,0 below.
            // For example, source bounds (-10, -5, 200, 100) give the target frame (0, 0, 200,
            // 100).
            RectangleF imageFrameRect = image.GetBounds(ref gunit);
            var metafileBounds = new RectangleF(0, 0, imageFrameRect.Width, imageFrameRect.Height);

            // Конвертация метафайла в поток
            MemoryStream memoryStream = new MemoryStream();

            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                IntPtr hdc = graphics.GetHdc();
                try
                {
                    // The metafile is recorded straight into memoryStream as plain EMF, with its
                    // frame given in pixels.
                    using (Metafile metafile = new Metafile(memoryStream, hdc, metafileBounds,
                        MetafileFrameUnit.Pixel, EmfType.EmfOnly))
                    {
                        // Recording ends when newGraphics is disposed, which is why the bytes are read
                        // only after this block.
                        using (Graphics newGraphics = Graphics.FromImage(metafile))
                        {
                            newGraphics.DrawImage(image, metafileBounds, imageFrameRect, gunit);
                        }
                    }
                }
                finally
                {
                    // Released in finally, even when recording throws.
                    graphics.ReleaseHdc(hdc);
                }
            }

            return memoryStream.ToArray();
        }

        /// <summary>
        /// Преобразует изображение в последовательность байт.
        /// </summary>
        /// <param name="image">Изображение.</param>
        /// <returns>
        /// <para>Массив байт, представляющий заданное изображение.</para>
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="image"/> равен null
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Параметр <paramref name="image"/> имеет неподдерживаемый формат.
        /// </exception>
        public static byte[] ImageToByteArray(Image image)
        {
            Constraints.ParameterNotNull(image, "image");

            ImageToByteArrayConverterDelegate converter;
            // Only Metafile and Bitmap have converters unless more are registered. Any other image
            // type throws ArgumentException.
            if (_converters.TryGetValue(image.GetType(), out converter))
            {
                return converter(image);
            }

            throw new ArgumentException(Strings.UnsupportedMetafileFormat, "image");
        }

        /// <summary>
        /// Преобразует массив байт, содержащий информацию
        /// о переданном изображении, в объект <see cref="Image"/>.
        /// </summary>
        /// <param name="data">Массив байт, содержащий информацию об изображении.</param>
        /// <returns>
        /// Созданный объект типа <see cref="Image"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// data - null.
        /// </exception>
        public static Image ByteArrayToImage(
            byte[] data)
        {
            Constraints.ParameterNotNull(data, "data");

            // The MemoryStream is left open because GDI+ needs the source stream for the whole
            // lifetime of an image created from it. Embedded color management is off and the data
            // is validated, so an empty or unreadable array throws ArgumentException.
            return Image.FromStream(new MemoryStream(data), false, true);
        }

        #endregion
    }
}
