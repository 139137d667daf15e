/*
 * Defines a drawable picture primitive for the graphic engine that gets its pixels either from a
 * file path or from an embedded byte buffer. Whichever source is used, the encoded bytes are kept
 * in `_imageBuffer`, and the `Bitmap` getter decodes them lazily into `m_bitmap` the first time
 * the image is needed. When the decoded image has more than one time frame, the nested animator
 * takes it over. Each phase tick then advances the active frame, and `OnDraw` draws a copy of that
 * frame. Every editable property goes through the same undo transaction sequence, wrapped in
 * change notifications. The custom serializer and the `ISerializable` constructor read the fields
 * back in the exact order they were written.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.PropertyWindow;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Primitives.Verbs;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Imaging;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// Picture primitive. Its paths are stored either absolute (with macros) or relative to the
    /// scheme file, and are converted back to absolute on every read of `FilePath`.
    /// </summary>
    [Serializable]
    public class Image : RotablePrimitive, IRenamedPrimitive
    {
        /// <summary>
        /// Tracks the active time frame of a multi-frame image and moves it forward on each tick.
        /// The owning `Image` resets it before every load and hands it only images that
        /// `CanAnimate` accepts.
        /// </summary>
        private class AnimateImage
        {
            /// <summary>
            /// True only while the current image has more than one time frame. `Dispose` clears it,
            /// and `Animate` sets it again.
            /// </summary>
            private bool animated = false;

            /// <summary>
            /// Returns false for null. It also returns false when the image has no time dimension,
            /// or has exactly one frame in it.
            /// </summary>
            public static bool CanAnimate(System.Drawing.Image image)
            {
                if (image != null)
                {
                    // Locks the image while its frame dimensions are queried, so that other code
                    // locking the same instance cannot change the active frame at the same moment.
                    lock (image)
                    {
                        foreach (Guid guid in image.FrameDimensionsList)
                        {
                            FrameDimension dimension = new FrameDimension(guid);
                            // Only the time dimension matters here; page and resolution dimensions
                            // are skipped.
                            if (dimension.Equals(FrameDimension.Time))
                            {
                                return (image.GetFrameCount(FrameDimension.Time) > 1);
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Resets all state before taking the new image, so the frame index and timer never
            /// carry over from a previous image.
            /// </summary>
            public void Animate(System.Drawing.Image image)
            {
                Dispose();
                _animateImage = image;
                if (!animated)
                {
                    animated = CanAnimate(image);
                }
                if (animated)
                {
                    frameCount = _animateImage.GetFrameCount(System.Drawing.Imaging.FrameDimension.Time);
                    // Reads a property item whose bytes hold one 4-byte value per frame.
                    // `GetPropertyItem` throws rather than returning null when the image lacks the
                    // item.
                    PropertyItem pitem = _animateImage.GetPropertyItem(0x5100);
                    if (pitem != null)
                    {
                        byte[] values = pitem.Value;
                        frameDelay = new int[FrameCount];
                        for (int i = 0; i < FrameCount; i++)
                        {
                            // Assembles each 4-byte group little-endian. For example, bytes 10, 0,
                            // 0, 0 give 10, and bytes 0, 1, 0, 0 give 256.
                            frameDelay[i] = values[i * 4] + (0x100 * values[(i * 4) + 1]) + (0x10000 * values[(i * 4) + 2]) + (0x1000000 * values[(i * 4) + 3]);
                        }
                    }
                }
                else
                {
                    // A still image is treated as a single frame, so `UpdateFrame` still has a
                    // valid index 0.
                    frameCount = 1;
                }
                // Makes sure every frame has a delay, even when no delay data was read; such
                // frames get a delay of 0.
                if (frameDelay == null)
                {
                    frameDelay = new int[FrameCount];
                }
            }

            /// <summary>
            /// The image currently being animated, or null after `Dispose`.
            /// </summary>
            public System.Drawing.Image GetImage
            {
                get
                {
                    return _animateImage;
                }
            }

            /// <summary>
            /// Leaves `frameDelay` and `frameCount` as they are; `Animate` overwrites `frameCount`,
            /// but only replaces `frameDelay` when the delay data is found.
            /// </summary>
            public void Dispose()
            {
                animated = false;
                _animateImage = null;
                frame = 0;
                frameTimer = 0;
            }


            /// <summary>
            /// Each call adds 25 to the timer and advances at most one frame. With a delay of 60,
            /// the timer reads 25, 50, then 75; at 75 it resets to 0 and the frame moves on,
            /// wrapping to 0 after the last frame.
            /// </summary>
            internal void UpdateFrame()
            {
                FrameTimer += 25;
                if (FrameTimer >= frameDelay[frame])
                {
                    FrameTimer = 0;
                    if (Frame + 1 < FrameCount)
                    {
                        Frame++;
                    }
                    else
                    {
                        Frame = 0;
                    }
                }
                // Selects the frame on the shared image every tick, so readers of `GetImage` see
                // the current frame.
                _animateImage.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Time, Frame);
            }

            public bool Animated
            {
                get { return animated; }
            }

            private int frame = 0;
            private int frameCount = 0;
            private int[] frameDelay = null;

            /// <summary>
            /// The setter rejects indexes outside 0..FrameCount-1. It only stores the value while
            /// the animator is active.
            /// </summary>
            private int Frame
            {
                get
                {
                    return frame;
                }

                set
                {
                    if (frame != value)
                    {
                        if ((value < 0) || (value >= FrameCount))
                        {
                            throw new ArgumentException("InvalidFrame", "value");
                        }

                        if (Animated)
                        {
                            frame = value;
                        }
                    }
                }
            }

            private int FrameCount
            {
                get
                {
                    return frameCount;
                }
            }

            private int frameTimer = 0;

            private int FrameTimer
            {
                get { return frameTimer; }
                set { frameTimer = value; }
            }

            private System.Drawing.Image _animateImage = null;
        }

        #region Константы

        /// <summary>
        /// Format version written by `Serialize`. The deserializing constructor must have a
        /// matching case for this value.
        /// </summary>
        private const int Version = 3;

        public const string ImageLibraryPathMacros = "%ImageLibrary%";

        /// <summary>
        /// Пустая картинка
        /// </summary>
        private static readonly System.Drawing.Bitmap s_emptyImage = LR.GetIcon("PrimitiveImage.ico").ToBitmap();

        #endregion

        #region Поля

        /// <summary>
        /// Encoded image bytes. They are filled from the file service or from the serialized
        /// stream, and they are the source that `LoadImage()` decodes.
        /// </summary>
        private byte[] _imageBuffer = new byte[0];
        /// <summary>
        /// Decoded image, created on demand by the `Bitmap` getter. Null means it is not loaded
        /// yet, or that loading failed.
        /// </summary>
        private System.Drawing.Image m_bitmap; // Образ
        /// <summary>
        /// Stored form of the path: relative to the scheme file when `m_pathType` is Relative,
        /// otherwise possibly containing path macros.
        /// </summary>
        private string m_filePath = string.Empty; // Путь до образа на диске, или  в библиотеке образов
        private ImageSaveMode m_saveMode = ImageSaveMode.FileName; // Сохранять только имя файла или сам образ
        private bool m_isStretch = true;
        /// <summary>
        /// Decides how `m_filePath` is stored and how `FilePath` converts it back.
        /// </summary>
        private ImageFilePathType m_pathType;
        private Color m_transparentColor = Color.Transparent; // Цвет which renders transparent
        private float m_transparency; // 0 - not transparent at all, 100 - not visible at all
        private ImageVerbs m_verbs; // Глаголы для примитива Рисунок
        /// <summary>
        /// One animator per primitive. Every `LoadImage` call resets it first.
        /// </summary>
        private readonly AnimateImage m_animateImage = new AnimateImage();

        #endregion

        /// <summary>
        /// public ctor for toolbox (designer)
        /// </summary>
        public Image()
        {
            // Sets the default display name and verbs; no image is loaded until the `Bitmap`
            // getter runs.
            m_sName = Strings.Image;

            m_verbs = new ImageVerbs(this);
        }


        /// <summary>
        /// Создать рисунок на основании образа и имени файла
        /// </summary>
        /// <param name="bitmap">Образ</param>
        /// <param name="filePath">Имя файла, откуда загружен образ</param>
        public Image(System.Drawing.Image bitmap, string filePath)
        {
            // Takes the caller's image directly and then sizes the frame to it; the bytes buffer
            // stays empty.
            m_bitmap = bitmap; // Записываем образ
            m_filePath = filePath;

            // Задаем имя примитиву
            m_sName = Strings.Image;

            m_verbs = new ImageVerbs(this);

            ResizeToImageSize();
        }

        #region Конструкторы

        /// <summary>
        /// Reads fields in the order `Serialize` writes them. Each version differs only in how the
        /// image data is stored, and any unknown version throws.
        /// </summary>
        protected Image(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            int version = deserializer.ReadInt32();
            switch (version)
            {
                // Version 1 stored the image itself through BinaryFormatter. The bytes buffer is
                // rebuilt from it so that later saves can write raw bytes.
                case 1:
                    m_transparentColor = CustomSerializerHelper.ReadColor(deserializer);
                    m_saveMode = (ImageSaveMode)deserializer.ReadInt32();
                    m_filePath = deserializer.ReadString();
                    if (m_saveMode == ImageSaveMode.BinaryBuffer)
                    {
                        m_bitmap = (System.Drawing.Image)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
                        if (m_bitmap != null)
                        {
                            _imageBuffer = ImageUtilities.ImageToByteArray(m_bitmap);
                        }
                    }
                    m_isStretch = deserializer.ReadBoolean();
                    m_transparency = deserializer.ReadSingle();
                    m_pathType = (ImageFilePathType)deserializer.ReadInt32();

                    break;
                // Version 2 stores raw bytes and decodes them at once. Data that is not an image
                // leaves `m_bitmap` null and logs the error, so loading the document still
                // succeeds.
                case 2:
                    m_transparentColor = CustomSerializerHelper.ReadColor(deserializer);
                    m_saveMode = (ImageSaveMode)deserializer.ReadInt32();
                    m_filePath = deserializer.ReadString();

                    if (m_saveMode == ImageSaveMode.BinaryBuffer)
                    {
                        _imageBuffer = deserializer.ReadBytes();
                        if (_imageBuffer != null && _imageBuffer.Length > 0)
                        {
                            try
                            {
                                m_bitmap = ImageUtilities.ByteArrayToImage(_imageBuffer);
                            }
                            catch (ArgumentException exception0)
                            {
                                m_bitmap = null;
                                // Вставлена прилетающая картинка, но это не картинка - кидаем исключение
                                Log.TraceError(GraphicEngineLog.Trace, exception0);
                            }
                        }
                    }

                    m_isStretch = deserializer.ReadBoolean();
                    m_transparency = deserializer.ReadSingle();
                    m_pathType = (ImageFilePathType)deserializer.ReadInt32();
                    break;
                // Version 3 keeps only the bytes; the `Bitmap` getter decodes them lazily on first
                // use.
                case 3:
                    m_transparentColor = CustomSerializerHelper.ReadColor(deserializer);
                    m_saveMode = (ImageSaveMode)deserializer.ReadInt32();
                    m_filePath = deserializer.ReadString();

                    if (m_saveMode == ImageSaveMode.BinaryBuffer)
                    {
                        _imageBuffer = deserializer.ReadBytes();
                    }

                    m_isStretch = deserializer.ReadBoolean();
                    m_transparency = deserializer.ReadSingle();
                    m_pathType = (ImageFilePathType)deserializer.ReadInt32();
                    break;
                default:
                    throw new ApplicationException(
                        string.Format("Ralvatix.GraphicEngine.Primitives.Image: Unknown serialize version \"{0}\"", version));
            }

            // Verbs are created after the fields are read, because they are bound to this
            // instance.
            m_verbs = new ImageVerbs(this);
        }

        /// <summary>
        /// ctor для десериализации
        /// </summary>
        protected Image(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Key names must match those written by `GetObjectData`. `FilePath` and `PathType` may
            // be missing from the data, so they are read only when present.
            m_saveMode = (ImageSaveMode)info.GetValue("SaveMode", typeof(ImageSaveMode));
            if (SerializationUtilities.IsValueExists("FilePath", info))
            {
                m_filePath = info.GetString("FilePath");
            }

            if (m_saveMode == ImageSaveMode.BinaryBuffer)
            {
                m_bitmap = (System.Drawing.Image)info.GetValue("Bitmap", typeof(System.Drawing.Image));
            }

            m_transparentColor = (Color)info.GetValue("TransparentColor", typeof(Color));
            m_transparency = info.GetSingle("Transparency");
            m_isStretch = info.GetBoolean("IsStretch");

            if (SerializationUtilities.IsValueExists("PathType", info))
            {
                m_pathType = (ImageFilePathType)info.GetInt32("PathType");
            }
            else
            {
                // Data without a path type is treated as an absolute path.
                m_pathType = ImageFilePathType.Absolute;
            }

            m_verbs = new ImageVerbs(this);
        }

        #endregion

        #region Свойства

        #region Доступные программно

        /// <summary>
        /// Иконка для тулбокса
        /// </summary>
        [Browsable(false)]
        public override System.Drawing.Icon Icon
        {
            get
            {
                return LR.GetIcon("PrimitiveImage.ico");
            }
        }

        /// <summary>
        /// Список глаголов для текущего примитива
        /// </summary>
        [Browsable(false)]
        public override Ralvatix.GraphicEngine.PrimitiveVerbs Verbs
        {
            get
            {
                return m_verbs;
            }
        }

        #endregion

        #region Значения, к которым можно подключиться гиперсвязью

        /// <summary>
        /// Образ, на основе которого создан объект 
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Image Bitmap
        {
            // Loads lazily on first access. In FileName mode it reads through the file service; in
            // BinaryBuffer mode it decodes the stored bytes. Any failure is logged and yields
            // null, and the next access tries again.
            get
            {
                if (m_bitmap == null)
                {
                    try
                    {
                        switch (SaveMode)
                        {
                            case ImageSaveMode.FileName:
                                m_bitmap = LoadImage(FilePath);
                                break;
                            case ImageSaveMode.BinaryBuffer:
                                m_bitmap = LoadImage();
                                break;
                            default:
                                throw new NotSupportedException();
                        }
                    }
                    catch (Exception exception0)
                    {
                        m_bitmap = null;
                        // Не удалось загрузить картинку - выведем в лог подробности
                        Log.TraceWarning(GraphicEngineLog.Trace, exception0);
                    }
                }
                return m_bitmap;
            }
        }

        /// <summary>
        /// Определяет как сохраняется картинка: сохранять только имя файла или сам образ
        /// </summary>
        [SortIndex(52)]
        [Browsable(true)]
        [DefaultValue(ImageSaveMode.FileName)]
        [LCategory("Image")]
        [LDescription("Description_Image_SaveMode")]
        [LDisplayName("Property_Image_SaveMode")]
        public ImageSaveMode SaveMode
        {
            get { return m_saveMode; }
            // Only the mode changes here; the loaded image and the bytes buffer are left as they
            // are.
            set
            {
                if (value != m_saveMode)
                {
                    OnPrimitiveChanging();
                    PropertyBeforeChange("SaveMode");

                    // The transaction captures the old value before assignment, so undo can
                    // restore it. The transaction may be null, which is why commit is guarded.
                    using (Transaction transaction = PropertyCommand<ImageSaveMode>.CreateTransaction(
                        UndoPolicy,
                        string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_Image_SaveMode),
                        this,
                        "SaveMode", SaveMode))
                    {
                        m_saveMode = value;
                        PropertyAfterChange("SaveMode");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                    OnPrimitiveChanged();
                }
            }
        }

        /// <summary>
        /// Отображаемый путь до файла
        /// </summary>
        [SortIndex(51)]
        [Browsable(true)]
        [DefaultValue(ImageFilePathType.Absolute)]
        [LCategory("Image")]
        [LDescription("Description_Image_PathType")]
        [LDisplayName("Property_Image_PathType")]
        [RefreshProperties(RefreshProperties.All)]
        public virtual ImageFilePathType PathType
        {
            get
            {
                return m_pathType;
            }
            set
            {
                if (value != m_pathType)
                {
                    // Switching to Relative is refused when conversion gives back the same path,
                    // or null (which `??` turns into the same path). An example is a path on a
                    // scheme with no path provider.
                    if (!string.IsNullOrEmpty(FilePath) && (value == ImageFilePathType.Relative) && string.Equals(ConvertFilePathToRelative(FilePath) ?? FilePath, FilePath))
                    {
                        throw new ArgumentException(Strings.CannotBeRelative, "value");
                    }

                    OnPrimitiveChanging();
                    PropertyBeforeChange("PathType");

                    using (Transaction transaction = PropertyCommand<ImageFilePathType>.CreateTransaction(
                        UndoPolicy,
                        string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_Image_PathType),
                        this,
                        "PathType", PathType))
                    {
                        // Rewrites the stored path into the new form before `m_pathType` changes,
                        // because `FilePath` reads `m_pathType` to decide how to interpret the
                        // stored text.
                        if (value == ImageFilePathType.Absolute)
                        {
                            m_filePath = ConvertFilePathToAbsolute(FilePath);
                            PathMacroses.TryMakeWithMacros(ref m_filePath);
                        }
                        else if (value == ImageFilePathType.Relative)
                        {
                            m_filePath = ConvertFilePathToRelative(FilePath);
                        }
                        m_pathType = value;
                        PropertyAfterChange("PathType");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                    OnPrimitiveChanged();
                }
            }
        }

        /// <summary>
        /// Имя файла, откуда загружается образ
        /// </summary>
        [SortIndex(50)]
        [Browsable(true)]
        [DefaultValue("")]
        [Editor(typeof(UIImageFileNameEditor), typeof(UITypeEditor))]
        [LCategory("Image")]
        [LDescription("Description_Image_FilePath")]
        [LDisplayName("Property_Image_FilePath")]
        public string FilePath
        {
            get
            {
                // Always returns a usable absolute path. A relative path is resolved against the
                // scheme folder, and any other path has its macros expanded. Resolution can yield
                // null when there is no scheme.
                return (PathType == ImageFilePathType.Relative)
                    ? ConvertFilePathToAbsolute(m_filePath)
                    : PathMacroses.ProcessPathMacroses(m_filePath);
            }

            set
            {
                // Normalizes the new value into the stored form first, so the comparison below is
                // against `m_filePath` as it is actually kept.
                string filePath = value;
                if (PathType == ImageFilePathType.Relative)
                {
                    filePath = ConvertFilePathToRelative(filePath);
                }
                else
                {
                    PathMacroses.TryMakeWithMacros(ref filePath);
                }

                if (filePath != m_filePath)
                {
                    OnPrimitiveChanging();
                    PropertyBeforeChange("FilePath");

                    // The old value is the absolute `FilePath` from before `m_filePath` is
                    // replaced.
                    using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
                        UndoPolicy,
                        string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_Image_FilePath),
                        this,
                        "FilePath", FilePath))
                    {
                        m_filePath = filePath;

                        try
                        {
                            if (m_bitmap != null)
                            {
                                // The previous image is released before the reload, and
                                // `LoadImage` also resets the animator.
                                m_bitmap.Dispose();
                            }
                            m_bitmap = LoadImage(FilePath);
                        }
                        catch (Exception exception)
                        {
                            m_bitmap = null;
                            // Не удалось загрузить картинку - выведем в лог подробности
                            Log.TraceWarning(GraphicEngineLog.Trace, exception);
                        }
                        

                        PropertyAfterChange("FilePath");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                    OnPrimitiveChanged();
                    // Из-за бага - https://connect.microsoft.com/VisualStudio/feedback/details/355627/type-converters-do-not-contain-meta-story-about-nested-attribute
                    // приходится выкидывать обнову свойств
                    PathType = string.Equals(ConvertFilePathToRelative(FilePath) ?? FilePath, FilePath)
                                   ? ImageFilePathType.Absolute
                                   : ImageFilePathType.Relative;
                }
            }
        }

        /// <summary>
        /// Растягивать или нет образ 
        /// </summary>
        [TransformAttribute]
        [SortIndex(59)]
        [Browsable(true)]
        [LCategory("Image")]
        [LDescription("Description_Image_IsStretch")]
        [LDisplayName("Property_Image_IsStretch")]
        [DefaultValue(true)]
        public bool IsStretch
        {
            get
            {
                return m_isStretch;
            }
            // Only the flag changes. `OnDraw` and the manipulator read it to choose between
            // scaling and cropping.
            set
            {
                if (value != m_isStretch)
                {
                    OnPrimitiveChanging();
                    PropertyBeforeChange("IsStretch");

                    using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
                        UndoPolicy,
                        string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_Image_IsStretch),
                        this,
                        "IsStretch", IsStretch))
                    {
                        m_isStretch = value;
                        PropertyAfterChange("IsStretch");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                    OnPrimitiveChanged();
                }
            }
        }

        /// <summary>
        /// Прозрачность примитива
        /// </summary>
        [TransformAttribute]
        [SortIndex(53)]
        [Browsable(true)]
        [DefaultValue(0.0f)]
        [Editor(typeof(UIPercentValueTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PercentTypeConverter))]
        [LCategory("Image")]
        [LDescription("Description_Image_Transparency")]
        [LDisplayName("Property_Image_Transparency")]
        public virtual float Transparency
        {
            get
            {
                return m_transparency;
            }

            set
            {
                // The range check runs after the equality test, so any stored value ends up
                // between 0 and 100. For example, -5 is stored as 0.
                if (value != m_transparency)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    if (value > 100)
                    {
                        value = 100;
                    }
                    OnPrimitiveChanging();
                    PropertyBeforeChange("Transparency");

                    using (Transaction transaction = PropertyCommand<float>.CreateTransaction(
                        UndoPolicy,
                        string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_Image_Transparency),
                        this,
                        "Transparency", Transparency))
                    {
                        m_transparency = value;
                        PropertyAfterChange("Transparency");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                    OnPrimitiveChanged();
                }
            }
        }

        /// <summary>
        /// Цвет, который является прозрачным на картинке
        /// </summary>
        [TransformAttribute]
        [SortIndex(54)]
        [Browsable(true)]
        [LCategory("Image")]
        [LDescription("Description_Image_TransparentColor")]
        [LDisplayName("Property_Image_TransparentColor")]
        public Color TransparentColor
        {
            get
            {
                return m_transparentColor;
            }
            // The color is applied only at draw time, through the remap table built in
            // `CreateImageAttributes`.
            set
            {
                if (value != m_transparentColor)
                {
                    OnPrimitiveChanging();
                    PropertyBeforeChange("TransparentColor");

                    using (Transaction transaction = PropertyCommand<Color>.CreateTransaction(
                        UndoPolicy,
                        string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        Strings.UndoCommand_Primitive_Property,
                        Strings.Property_Image_TransparentColor),
                        this,
                        "TransparentColor", TransparentColor))
                    {
                        m_transparentColor = value;
                        PropertyAfterChange("TransparentColor");
                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                    OnPrimitiveChanged();
                }
            }
        }

        #endregion

        #endregion

        #region Методы - забираемые у примитивов

        /// <summary>
        /// Factory for the custom deserializer. It finishes the object with `OnDeserialization`
        /// before returning it.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            Image primitive = new Image(deserializer);
            primitive.OnDeserialization(null);
            return primitive;
        }

        /// <summary>
        /// Строковое самопрезентование
        /// </summary>
        /// <returns>Строка, описывающая текущий объект</returns>
        public override string ToString()
        {
            return Strings.Image;
        }

        #endregion

        /// <summary>
        /// When animated, moves to the next frame, with change notifications around the step so the
        /// primitive gets redrawn. The base handler runs in every case.
        /// </summary>
        protected override void OnPhaseChanged()
        {
            if (m_animateImage.Animated)
            {
                OnPrimitiveChanging();
                m_animateImage.UpdateFrame();
                OnPrimitiveChanged();
            }
            base.OnPhaseChanged();
        }

        /// <summary>
        /// Copies the current frame into a separate bitmap while animating, and disposes the copy
        /// after drawing. Otherwise it draws the cached image and leaves it alive.
        /// </summary>
        protected override void OnDraw(System.Drawing.Graphics g, Region rg)
        {
            System.Drawing.Image bitmap;
            System.Drawing.Image ownedBitmap = null;
            if (m_animateImage.Animated)
            {
                bitmap = ownedBitmap = new System.Drawing.Bitmap(m_animateImage.GetImage);
            }
            else
            {
                bitmap = Bitmap;
            }
            // The placeholder frame and icon are drawn when nothing could be loaded or decoded.
            if (bitmap == null) // Нет рисунка - просто выводим крестик
            {
                RectangleF outer_selection = new RectangleF(
                    0,
                    0,
                    Width,
                    Height);

                outer_selection = Helpers.NormalizeRect(outer_selection);
                g.DrawRectangle(Pens.Black, System.Drawing.Rectangle.Ceiling(outer_selection));
                // Negative sizes mean the frame is mirrored. The scale flip cancels that for the
                // icon, and normalizing keeps the outline's rectangle positive.
                if (Width < 0)
                {
                    g.ScaleTransform(-1f, 1f);
                }
                if (Height < 0)
                {
                    g.ScaleTransform(1f, -1f);
                }
                g.DrawImage(s_emptyImage, 5, 5);
                return;
            }

            // Есть рисунок - выводим его
            System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(
                0,
                0,
                (int)Width,
                (int)Height);
            // `GetBounds` reports the image's own bounds in pixels; its unit is passed by
            // reference.
            GraphicsUnit pageUnit = GraphicsUnit.Pixel;
            RectangleF srcRect = bitmap.GetBounds(ref pageUnit);

            using (ImageAttributes imageAttributes = CreateImageAttributes())
            {
                // Stretch maps the whole image onto the frame. Otherwise the source rectangle is
                // the frame size, so the image is drawn 1:1 and cut off at the frame edge. For
                // example, a 100x50 frame over a 400x300 image shows only the top-left 100x50
                // pixels.
                if (m_isStretch)
                {
                    g.DrawImage(
                        bitmap,
                        rectangle,
                        srcRect.X,
                        srcRect.Y,
                        srcRect.Width,
                        srcRect.Height,
                        pageUnit,
                        imageAttributes);
                }
                else
                {
                    g.DrawImage(
                        bitmap,
                        rectangle,
                        srcRect.X,
                        srcRect.Y,
                        (int)Math.Abs(Width),
                        (int)Math.Abs(Height),
                        GraphicsUnit.Pixel,
                        imageAttributes);
                }
            }
            if (ownedBitmap != null)
            {
                ownedBitmap.Dispose();
            }
        }

        /// <summary>
        /// Returns a hit anywhere inside the normalized frame; the image's pixels are not tested,
        /// and no handle id is set.
        /// </summary>
        protected override HitTestInfo HitTest(PointF ptLocal)
        {
            RectangleF outer_selection = new RectangleF(
                0,
                0,
                Width,
                Height);

            outer_selection = Helpers.NormalizeRect(outer_selection);
            if (outer_selection.Contains(ptLocal))
            {
                return new HitTestInfo(this, PrimitiveElements.Self, Defines.InvalidHandleId);
            }
            return new HitTestInfo(null, PrimitiveElements.None, Defines.InvalidHandleId);
        }

        /// <summary>
        /// Создает манипулятор
        /// </summary>
        /// <returns>Манипулятор</returns>
        protected override Manipulator CreateManipulator()
        {
            // The manipulator shares this instance, so it draws with the same attributes and the
            // same stretch setting.
            return new ImageManipulator(this);
        }

        #region Глаголы

        /// <summary>
        /// Appends this primitive's own verbs after the inherited ones, whatever point was clicked.
        /// </summary>
        protected override void GetVerbByPointHelper(PointF ptLocal, System.Collections.ArrayList oList)
        {
            base.GetVerbByPointHelper(ptLocal, oList);

            foreach (Verb verb in m_verbs.Verbs)
            {
                oList.Add(verb);
            }
        }

        /// <summary>
        /// Выполнить глагол устанавливающий размер прямоугольной рамки примитива равным размеру образа
        /// </summary>
        /// <param name="guid">Идентификатор</param>
        /// <param name="ptLocal">Координаты мыши в локальной системе координат</param>
        /// <param name="tag">Дополнительная информация</param>
        internal void DoVerbSizeToImageSize(Guid guid, PointF ptLocal, object tag)
        {
            // The guid, point and tag are ignored; the verb simply resizes to the image.
            ResizeToImageSize();
        }

        /// <summary>
        /// Изменить размер прямоугольной рамки объекта в соответствии с размером образа
        /// </summary>
        public void ResizeToImageSize()
        {
            // Reads the field, not the `Bitmap` property, so an image that was never loaded leaves
            // the size unchanged instead of triggering a load.
            if (m_bitmap != null)
            {
                Size = m_bitmap.Size;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Загружает образ из файла
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns>Образ, полученный из файла</returns>
        private System.Drawing.Image LoadImage(string fileName)
        {
            // Clears animation state even on early exits, so a failed load cannot keep animating
            // the old image.
            m_animateImage.Dispose();
            // An empty name, or a name without an extension, yields null and leaves `_imageBuffer`
            // untouched.
            if (string.IsNullOrEmpty(fileName) || !Path.HasExtension(fileName))
            {
                return null;
            }

            // File access goes through a service obtained from the owner. Without an owner service
            // provider or a file-load service, the method returns null.
            var provider = OwnerObject as IServiceProvider;
            if (provider == null)
            {
                return null;
            }

            var fileLoad = (IFileLoadService)provider.GetService(typeof(IFileLoadService));
            if (fileLoad == null)
            {
                return null;
            }

            // The bytes replace the buffer, so a later save in BinaryBuffer mode embeds exactly
            // this file's contents.
            _imageBuffer = fileLoad.LoadFile(fileName);

            return LoadImage();
        }

        /// <summary>
        /// Загружает образ из бинарного буфера
        /// </summary>
        /// <returns>Образ, полученный из файла</returns>
        private System.Drawing.Image LoadImage()
        {
            m_animateImage.Dispose();

            // The stream is not disposed, because `Image.FromStream` needs its stream to stay open
            // for the whole lifetime of the image.
            var memStream = new MemoryStream(_imageBuffer);
            // The renderer is chosen from the extension of the current `FilePath`, even when the
            // bytes came from the embedded buffer.
            var ext = Path.GetExtension(FilePath);
            bool renderExt = ImageRenderer.HasSupportExtension(ext);

            System.Drawing.Image newImage;
            if (renderExt)
            {
                newImage = ImageRenderer.RenderToMetafile(ext, memStream);
            }
            else
            {
                newImage = System.Drawing.Image.FromStream(memStream);
            }

            // Only images with more than one time frame are handed to the animator; other images
            // leave it reset.
            if (AnimateImage.CanAnimate(newImage))
            {
                m_animateImage.Animate(newImage);
            } 

            return newImage;
        }

        /// <summary>
        /// Преобразовать относительный путь файла в абсолютный
        /// </summary>
        /// <param name="path">Относительный путь</param>
        /// <returns>Абсолютный путь</returns>
        private string ConvertFilePathToAbsolute(string path)
        {
            // Empty and already-rooted paths are returned unchanged.
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
            {
                return path;
            }

            // Returns null when there is no scheme or owner. Callers use `?? FilePath` or accept
            // null.
            if (Mnemoscheme == null || Mnemoscheme.OwnerObject == null)
            {
                return null;
            }

            var pathProvider = Mnemoscheme.OwnerObject as IPathProvider;
            if (pathProvider == null)
            {
                return path;
            }

            // Resolves the directory part of the path against the scheme file's folder, then
            // appends the file name again.
            string folderPath = Path.GetDirectoryName(pathProvider.FullFileName);
            string absolutePath = PathUtilities.RestoreFromRelative(folderPath, Path.GetDirectoryName(path));
            return Path.Combine(absolutePath, Path.GetFileName(path));
        }

        /// <summary>
        /// Преобразовать абсолютный путь файла в относительный
        /// </summary>
        /// <param name="path">Абсолютный путь</param>
        /// <returns>Относительный путь</returns>
        private string ConvertFilePathToRelative(string path)
        {
            // Empty and already-relative paths are returned unchanged; the null and no-provider
            // rules match `ConvertFilePathToAbsolute`.
            if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
            {
                return path;
            }

            if (Mnemoscheme == null || Mnemoscheme.OwnerObject == null)
            {
                return null;
            }

            var pathProvider = Mnemoscheme.OwnerObject as IPathProvider;
            if (pathProvider == null)
            {
                return path;
            }

            string folderPath = Path.GetDirectoryName(pathProvider.FullFileName);
            // Only the directory is made relative. The file name is kept as it is and joined back
            // onto the result.
            string relativePath = PathUtilities.MakeRelative(folderPath, Path.GetDirectoryName(path));
            return Path.Combine(relativePath, Path.GetFileName(path));
        }

        #endregion

        #region помощники визуализации


        /// <summary>
        /// Создает атрибуты для рисования картинки
        /// </summary>
        /// <returns>Атрибуты для рисования картинки</returns>
        internal ImageAttributes CreateImageAttributes()
        {
            // The caller disposes the returned attributes; both draw paths wrap this call in a
            // using block.
            ImageAttributes attributes = new ImageAttributes();

            // Combines this primitive's transparency with that of every transparent ancestor. Each
            // level hides its share of what is still visible. For example, 20% here and 50% on a
            // parent give 0.2 + 0.8 × 0.5 = 0.6, so the final alpha factor is 0.4.
            float transparency = Transparency / 100.0f;
            Primitive primitive = Parent;
            while (primitive != null)
            {
                var trans = primitive as ITransparentable;
                if (trans != null)
                {
                    transparency += (1 - transparency) * trans.Transparency / 100.0f;
                }

                primitive = primitive.Parent;
            }
            transparency = 1 - transparency;

            // An identity matrix except for the alpha scale, so the colors are kept and only the
            // opacity changes.
            float[][] nArray ={ 
                                  new float[] {1, 0, 0, 0, 0},
                                  new float[] {0, 1, 0, 0, 0},
                                  new float[] {0, 0, 1, 0, 0},
                                  new float[] {0, 0, 0, transparency, 0}, 
                                  new float[] {0, 0, 0, 0, 1}};

            ColorMatrix colorMatrix = new ColorMatrix(nArray);

            attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);


            // Maps the single chosen color to fully transparent. With the default
            // `Color.Transparent`, only pixels that already have that exact value are affected.
            ColorMap transparentMap = new ColorMap();
            transparentMap.OldColor = TransparentColor;
            transparentMap.NewColor = Color.Transparent;
            ColorMap[] remapTable = { transparentMap };
            attributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);

            return attributes;
        }
        #endregion

        #region Implementation of ICloneable

        /// <summary>
        /// Создать копию объекта
        /// </summary>
        /// <returns>Копия объекта</returns>
        public override object Clone()
        {
            // Deep-copies the decoded image so the two primitives never share or dispose the same
            // GDI+ object.
            Image image = (Image)base.Clone();
            if (m_bitmap != null)
            {
                image.m_bitmap = (System.Drawing.Image)m_bitmap.Clone();
            }
            image.m_verbs = new ImageVerbs(image); //чтобы Primitive указатель на новую копию
            return image;
        }
        #endregion

        #region Implementation of IDisposable


        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public override void Dispose()
        {
            // The image is released only in FileName mode. In BinaryBuffer mode it is kept, and
            // the base `Dispose` is not called here.
            if (SaveMode == ImageSaveMode.FileName)
            {
                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                }
                m_bitmap = null;
            }
        }
        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Реализация GetObjectData(), вынесена в виртуальную функцию
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the keys that the `ISerializable` constructor reads. The image itself is
            // written only in BinaryBuffer mode.
            base.GetObjectData(info, context);

            info.AddValue("TransparentColor", m_transparentColor); // Цвет для Color.Transparent
            info.AddValue("SaveMode", m_saveMode);
            info.AddValue("FilePath", m_filePath);
            if (m_saveMode == ImageSaveMode.BinaryBuffer)
            {
                info.AddValue("Bitmap", m_bitmap);
            }
            info.AddValue("IsStretch", m_isStretch);
            // Uses the property getters, so the values match what the primitive currently reports.
            info.AddValue("Transparency", Transparency);
            info.AddValue("PathType", PathType);
        }

        #endregion

        #region Implementation of ICustomSerializable

        /// <summary>
        /// Writes the fields in the order the version-3 branch of the deserializing constructor
        /// reads them. The base data comes first, then the version.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            serializer.Write(Version); // Версия

            CustomSerializerHelper.WriteColor(serializer, m_transparentColor);

            // With no buffer to embed, the object is saved as FileName, so the stream never claims
            // bytes it doesn't contain.
            ImageSaveMode saveMode = (_imageBuffer == null) ? ImageSaveMode.FileName : m_saveMode;
            serializer.Write((int)saveMode);
            // The path is saved in its stored form (relative or macro-based), not as the resolved
            // `FilePath`.
            serializer.Write(m_filePath);

            if (saveMode == ImageSaveMode.BinaryBuffer)
            {
                serializer.Write(_imageBuffer);
            }

            serializer.Write(m_isStretch);
            serializer.Write(Transparency);
            serializer.Write((int)PathType);
        }

        /// <summary>
        /// Objects are rebuilt only through `Create` and the deserializing constructor, never by
        /// deserializing into an existing instance.
        /// </summary>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Implementation of IRenamedPrimitive

        /// <summary>
        /// Builds a name from a fixed prefix and the file name without its extension. When there is
        /// no path, only the prefix remains.
        /// </summary>
        public string GetName()
        {
            string fileNameWithoutExtn = Path.GetFileNameWithoutExtension(FilePath);
            string result = "Рисунок_" + fileNameWithoutExtn;
            return result;
        }

        #endregion
    }





    /// <summary>
    /// Манипулятор примитива Рисунок
    /// </summary>
    public class ImageManipulator : RotableManipulator
    {
        /// <summary>
        /// The same primitive as the base manipulator holds, kept typed as `Image` to reach its
        /// image and drawing settings.
        /// </summary>
        private readonly Image m_Image;

        /// <summary>
        /// Конструктор манипулятора примитива Рисунок
        /// </summary>
        /// <param name="oPrimitive">Примитив для которого создается манипулятор</param>
        public ImageManipulator(Image oPrimitive)
            : base(oPrimitive)
        {
            m_Image = oPrimitive;
        }

        /// <summary>
        /// Draw
        /// </summary>
        protected override void OnDraw(System.Drawing.Graphics g, Primitive editLevel)
        {
            const int offset = 0;

            RectangleF outer_selection = new RectangleF(
                                      0,
                                      offset,
                                      Width,
                                      Height);

            outer_selection = Helpers.NormalizeRect(outer_selection);

            // Reading `Bitmap` can trigger the lazy load. The image is drawn only at full
            // performance; the outline below is drawn in every case.
            System.Drawing.Image img = m_Image.Bitmap;
            if (img != null && Primitive.Host.MnemoshemeGlobalConfigurationItem.Perfomance == VisualEffects.Full)
            {
                System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(
                                 0,
                                 offset,
                                 (int)Width,
                                 (int)Height);
                GraphicsUnit pageUnit = GraphicsUnit.Pixel;
                RectangleF srcRect = img.GetBounds(ref pageUnit);
                using (ImageAttributes imageAttributes = m_Image.CreateImageAttributes())
                {
                    if (m_Image.IsStretch)
                    {
                        g.DrawImage(
                            img, rectangle,
                            srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height,
                              pageUnit,
                              imageAttributes);
                    }
                    else
                    {
                        // Non-stretched drawing crops the image to the frame size at 1:1, as in
                        // the primitive's own `OnDraw`.
                        g.DrawImage(
                            img, rectangle,
                            srcRect.X, srcRect.Y,
                            Math.Abs(Width), Math.Abs(Height),
                               GraphicsUnit.Pixel,
                            imageAttributes);
                    }
                }
            }

            // The black outline is drawn last, so it always stays on top of the image.
            using (var pen = Helpers.PenBlack)
            {
                g.DrawRectangle(pen, System.Drawing.Rectangle.Ceiling(outer_selection));
            }
        }
    }
}
