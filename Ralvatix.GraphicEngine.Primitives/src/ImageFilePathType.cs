using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
    /// <summary>
    /// How an image file path is stored: absolute, or relative; Absolute is the zero default.
    /// </summary>
    public enum ImageFilePathType
    {
        /// <summary>
        /// јбсолютный путь файла.
        /// </summary>
        [LDisplayName("ImageFilePathType_Absolute")]
        Absolute = 0,
        /// <summary>
        /// ќтносительный путь файла.
        /// </summary>
        [LDisplayName("ImageFilePathType_Relative")]
        Relative
    }
}
