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
    /// Класс представляет собой реестр механизмов визуализации изображений.
    /// </summary>
    public static class ImageRenderer
    {
        /// <summary>
        /// Called by a renderer once the picture size is known, so the caller decides whether the
        /// result is a bitmap or a metafile.
        /// </summary>
        public delegate Image ImageFactory(Size imageSize);
        /// <summary>
        /// CreateRenderer calls this once per request and hands the result straight to the caller.
        /// </summary>
        public delegate IImageRenderer RendererFactory();

        #region Конструкторы

        /// <summary>
        /// Static field initializers run before this body, so _renderers already exists here even
        /// though it is declared below.
        /// </summary>
        static ImageRenderer()
        {
            // Keys include the leading dot, the form Path.GetExtension returns. For example,
            // "Logo.SVG" gives ".SVG", which is looked up as ".svg".
            RegisterRendererFactory(".svg", CreateSVGRenderer);
            RegisterRendererFactory(".svgz", CreateSVGZRenderer);
            RegisterRendererFactory(".png", CreatePngRenderer);
        }

        private static IImageRenderer CreateSVGRenderer()
        {
            return new Svg2ImageRenderer();
        }

        private static IImageRenderer CreateSVGZRenderer()
        {
            return new Svgz2ImageRenderer();
        }

        private static IImageRenderer CreatePngRenderer()
        {
            return new PngImageRenderer();
        }

        #endregion

        #region Поля

        /// <summary>
        /// Keys are lower-case file extensions with the leading dot.
        /// </summary>
        private static readonly Dictionary<String, RendererFactory> _renderers = new Dictionary<String, RendererFactory>();

        #endregion

        #region Методы

        /// <summary>
        /// Добавляет фабрику для создания механизма визуализации
        /// по указанному расширению файла изображения.
        /// </summary>
        /// <param name="imageFileExt">Расширение файла графического изображения.</param>
        /// <param name="factory">Фабрика для создания механизмов визуализации.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>imageFileExt - null,</para>
        /// <para>factory - null.</para>
        /// </exception>
        public static void RegisterRendererFactory(
            string imageFileExt,
            RendererFactory factory)
        {
            Constraints.ParameterNotNullOrEmpty(imageFileExt, "imageFileExt");
            Constraints.ParameterNotNull(factory, "factory");

            // Lower-casing makes the lookup case-insensitive. Registering an extension again
            // replaces the earlier factory, so the defaults can be overridden.
            string key = imageFileExt.ToLower();
            if (_renderers.ContainsKey(key))
            {
                _renderers[key] = factory;
            }
            else
            {
                _renderers.Add(key, factory);
            }
        }

        /// <summary>
        /// Создает и возвращает механизм визуализации
        /// по указанному расширению файла изображения.
        /// </summary>
        /// <param name="imageFileExt">Расширение файла графического изображения.</param>
        /// <returns>
        /// Новый экземпляр механизма визуализации.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// imageFileExt - null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Неизвестный формат графического изображения.
        /// </exception>
        public static IImageRenderer CreateRenderer(
            String imageFileExt)
        {
            Constraints.ParameterNotNullOrEmpty(imageFileExt, "imageFileExt");

            string key = imageFileExt.ToLower();
            RendererFactory factory;
            if (_renderers.TryGetValue(key, out factory))
            {
                // A new renderer is created on every call.
                return factory();
            }

            // Thrown for any extension with no registered factory, including one given without the
            // dot.
            throw new ArgumentException(Strings.Image_UnknownImageFileFormat, "imageFileExt");
        }

        /// <summary>
        /// Проверяет, поддерживается ли графический формат файла изображения с указанным расширением.
        /// </summary>
        /// <param name="imageFileExt">Расширение файла графического изображения.</param>
        /// <returns>
        /// <para>true - изображение с указанным расширением поддерживается,</para>
        /// <para>false - изображение с указанным расширением не поддерживается.</para>
        /// </returns>
        public static Boolean HasSupportExtension(
            String imageFileExt)
        {
            // Unlike CreateRenderer, null or empty input gives false instead of an exception.
            return
                !String.IsNullOrEmpty(imageFileExt) &&
                _renderers.ContainsKey(imageFileExt.ToLower());
        }

        /// <summary>
        /// Возвращает изображение, находящееся в потоке <paramref name="fromStream"/>
        /// с фиксированным расширением <paramref name="imageFileExt"/>.
        /// </summary>
        /// <param name="imageFileExt">
        /// Расширение файла изображения, данные которого находятся в потоке <paramref name="fromStream"/>.
        /// </param>
        /// <param name="fromStream">Поток, содержащий данные изображения фиксированного формата.</param>
        /// <returns>
        /// Изображение типа <see cref="Bitmap"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Произошла ошибка при создании механизма визуализации или <paramref name="fromStream"/>
        /// содержит изображение в формате отличном от указанного.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// imageFileExt - null или
        /// fromStream   - null.
        /// </exception>
        public static Image RenderToBitmap(
            String imageFileExt,
            Stream fromStream)
        {
            // The format is chosen by extension only; the stream content is not inspected.
            IImageRenderer renderer = CreateRenderer(imageFileExt);
            Image image = renderer.Render(fromStream, CreateBitmap);

            return image;
        }

        /// <summary>
        /// Возвращает изображение, хранимое в файле с именем <paramref name="fileName"/>.
        /// </summary>
        /// <param name="fileName">Имя файла, хранимое графическое изображение.</param>
        /// <returns>
        /// Изображение типа <see cref="Bitmap"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Произошла ошибка при создании механизма визуализации или при выгрузке данных из потока.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// fileName - null или
        /// fromStream   - null.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// Не удалось открыть файл по указанному <paramref name="fileName"/> имени файла.
        /// </exception>
        public static Image RenderToBitmap(String fileName)
        {
            // FileShare.Read lets other readers open the file meanwhile. The file is closed when
            // the call returns.
            using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return RenderToBitmap(Path.GetExtension(fileName), stream);
            }
        }

        /// <summary>
        /// Возвращает метафайл, находящийся в потоке <paramref name="fromStream"/>
        /// с фиксированным расширением <paramref name="imageFileExt"/>.
        /// </summary>
        /// <param name="imageFileExt">
        /// Расширение файла изображения, данные которого находятся в потоке <paramref name="fromStream"/>.
        /// </param>
        /// <param name="fromStream">Поток, содержащий данные изображения фиксированного формата.</param>
        /// <returns>
        /// Метафайл типа <see cref="Metafile"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Произошла ошибка при создании механизма визуализации или <paramref name="fromStream"/>
        /// содержит данные изображения в формате отличном от указанного.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// imageFileExt - null или
        /// fromStream   - null.
        /// </exception>
        public static Image RenderToMetafile(String imageFileExt, Stream fromStream)
        {
            IImageRenderer renderer = CreateRenderer(imageFileExt);
            Image image = renderer.Render(fromStream, CreateEnhMetafile);

            return image;
        }

        /// <summary>
        /// Возвращает метафайл, хранимый в файле с именем <paramref name="fileName"/>.
        /// </summary>
        /// <param name="fileName">Имя файла, хранимое графическое изображение.</param>
        /// <returns>
        /// Метафайл типа <see cref="Metafile"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Произошла ошибка при создании механизма визуализации или при выгрузке данных из потока.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// fileName - null или
        /// fromStream   - null.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// Не удалось открыть файл по указанному <paramref name="fileName"/> имени файла.
        /// </exception>
        public static Image RenderToMetafile(String fileName)
        {
            using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return RenderToMetafile(Path.GetExtension(fileName), stream);
            }
        }

        #region Фабричные методы по созданию метафайлов и битовых образов

        private static Image CreateBitmap(Size size)
        {
            // The Bitmap(width, height) constructor uses 32 bpp ARGB. A zero or negative size
            // makes it throw ArgumentException.
            return new Bitmap(size.Width, size.Height);
        }

        private static Image CreateEnhMetafile(Size size)
        {
            // A Graphics for a zero window handle refers to the screen. Its device context is the
            // reference device for the new metafile.
            using (Graphics graphics = Graphics.FromHwnd(System.IntPtr.Zero))
            {
                IntPtr hdc = graphics.GetHdc();
                try
                {
                    // EmfPlusDual holds both EMF+ and plain EMF records, so the result can be
                    // played by GDI as well as GDI+.
                    return new Metafile(hdc, new Rectangle(Point.Empty, size), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                }
                finally
                {
                    // Released in finally, even when the Metafile constructor throws, and before
                    // the Graphics is disposed.
                    graphics.ReleaseHdc(hdc);
                }
            }
        }

        #endregion

        #endregion
    }
}
