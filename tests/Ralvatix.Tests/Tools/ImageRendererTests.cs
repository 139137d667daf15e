/*
 * Builds each input in memory: an SVG text, the same text gzipped as SVGZ, and a PNG drawn with
 * GDI+. It renders each through ImageRenderer, which picks the format from the extension argument
 * regardless of case, as ".SVGZ" and ".Svg" show. The .bmp call passes valid PNG bytes and still
 * throws, so the choice rests on the extension, not on the content.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;
using Ralvatix.Tools.Imaging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Small SVG, SVGZ and PNG files each render to a bitmap; an unknown extension is refused.
    public class ImageRendererTests
    {
        private const string Svg =
            "<?xml version=\"1.0\"?><svg xmlns=\"http://www.w3.org/2000/svg\" width=\"40\" height=\"20\">" +
            "<rect x=\"0\" y=\"0\" width=\"40\" height=\"20\" fill=\"#ff0000\"/></svg>";

        private static Bitmap Render(string extension, byte[] data)
        {
            // new Bitmap(Image) copies the rendered picture into a fresh bitmap, so the result
            // does not depend on the stream disposed here.
            using (var stream = new MemoryStream(data))
                return new Bitmap(ImageRenderer.RenderToBitmap(extension, stream));
        }

        [Fact]
        public void SvgSvgzAndPngRenderToBitmaps_UnknownExtensionIsRefused()
        {
            using (Bitmap svg = Render(".svg", Encoding.UTF8.GetBytes(Svg)))
            {
                Assert.Equal(new Size(40, 20), svg.Size);
                // The centre (20, 10) of a 40×20 rectangle filled with #ff0000 must be opaque red.
                Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), svg.GetPixel(20, 10).ToArgb());
            }

            var zipped = new MemoryStream();
            // leaveOpen true keeps zipped usable after the gzip stream is disposed; disposing it
            // writes out the end of the compressed data.
            using (var gzip = new GZipStream(zipped, CompressionMode.Compress, true))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(Svg);
                gzip.Write(bytes, 0, bytes.Length);
            }
            using (Bitmap svgz = Render(".SVGZ", zipped.ToArray()))
                Assert.Equal(new Size(40, 20), svgz.Size);

            var png = new MemoryStream();
            using (var source = new Bitmap(8, 6))
            {
                // PNG is lossless, so this blue pixel must come back exactly.
                source.SetPixel(3, 2, Color.Blue);
                source.Save(png, ImageFormat.Png);
            }
            using (Bitmap copy = Render(".png", png.ToArray()))
            {
                Assert.Equal(new Size(8, 6), copy.Size);
                Assert.Equal(Color.Blue.ToArgb(), copy.GetPixel(3, 2).ToArgb());
            }

            Assert.True(ImageRenderer.HasSupportExtension(".Svg"));
            Assert.False(ImageRenderer.HasSupportExtension(".bmp"));
            Assert.Throws<ArgumentException>(() => ImageRenderer.RenderToBitmap(".bmp", new MemoryStream(png.ToArray())));
        }

        // A mimic's Image primitive loads an SVG as a metafile: it takes the picture's size, not the drawn content's.
        [Fact]
        public void SvgRenderedToAMetafileHasThePicturesSize()
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Svg)))
            using (Image metafile = ImageRenderer.RenderToMetafile(".svg", stream))
                Assert.Equal(new Size(40, 20), metafile.Size);
        }
    }
}
