namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// What an Image saves: only the file name or the picture itself; saved as an int.
	/// </summary>
	public enum ImageSaveMode
	{
		FileName = 0,
		BinaryBuffer = 1
	}
}
