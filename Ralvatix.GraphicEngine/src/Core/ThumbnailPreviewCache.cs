using System.Drawing;
using System.Runtime.CompilerServices;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Missing from the first commit: the thumbnails <see cref="ThumbnailPreview"/> shows, drawn once
	/// per object and kept while the object lives; an object whose picture changed drops its own
	/// (<see cref="ResetThumbnail"/>).
	/// </summary>
	public static class ThumbnailPreviewCache
	{
		private static readonly ConditionalWeakTable<IThumbnailPreview, Image> s_cache = new ConditionalWeakTable<IThumbnailPreview, Image>();

		/// <summary>
		/// A copy of the object's thumbnail (the caller disposes it), or null when it has none.
		/// </summary>
		public static Image GetThumbnail(IThumbnailPreview preview, Size maxSize)
		{
			lock (s_cache)
			{
				Image image;
				if (!s_cache.TryGetValue(preview, out image))
				{
					image = preview.GetThumbnailPreview(maxSize);
					if (image == null)
					{
						return null;
					}
					s_cache.Add(preview, image);
				}
				return new Bitmap(image);
			}
		}

		public static void ResetThumbnail(IThumbnailPreview preview)
		{
			lock (s_cache)
			{
				s_cache.Remove(preview);
			}
		}
	}
}
