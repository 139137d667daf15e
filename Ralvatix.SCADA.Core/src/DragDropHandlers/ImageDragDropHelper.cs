/*
 * Turns dropped text items into image primitives on a mnemoscheme, treating each text as an image
 * file path. DoDragdrop collects the paths into a static list and creates one blank image per
 * path. AfterDoDragdrop later assigns each path by index, sizes the image to its picture and
 * shrinks it to fit the mnemoscheme remembered from DoDragdrop. The two calls therefore must come
 * in that order, with the same primitives in the same order.
 */
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers.Trees;
using Image = Ralvatix.GraphicEngine.Primitives.Image;

namespace Ralvatix.SCADA.Core.DragDropHandlers
{
    internal sealed class ImageDragDropHelper : IDragDropOnMnemoscheme
    {
        /// <summary>
        /// Static, so every instance shares the paths of the most recent drop.
        /// </summary>
        private static readonly List<string> ImagesFilePaths = new List<string>();

        private Mnemoscheme _mnemoscheme;

        #region IDragDropOnMnemoscheme Members

        public bool CanDragDrop(object dragDropObject, object targetObject)
        {
            if (dragDropObject == null)
                return false;
            if (targetObject == null)
                return false;
            if (!(dragDropObject is ClipboardBoundText))
                return false;
            return true;
        }

        public IList<Primitive> DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme)
        {
            var result = new List<Primitive>();
            LoadImagesFilePaths(objectCollection, mnemoscheme);
            _mnemoscheme = mnemoscheme;
            foreach (var path in ImagesFilePaths)
            {
                var image = new Image
                {
                    TransparentColor = Color.Red
                };
                result.Add(image);
            }

            return result;
        }

        public void AfterDoDragdrop(IList<Primitive> primitives)
        {
            // Primitive i gets path i, so the list must match ImagesFilePaths in count and order.
            for (var i = 0; i < primitives.Count; i++)
            {
                var image = (Image)primitives[i];
                image.FilePath = ImagesFilePaths[i];
                image.ResizeToImageSize();
                var scaleSize = GetScaledSize(image.Size);
                image.Size = new SizeF(scaleSize.Width, scaleSize.Height);
            }
        }

        public SizeF GetScaledSize(SizeF size)
        {
            // Shrinks oversized images by the smaller of the two ratios, keeping aspect. For
            // example, a 1600x900 image on an 800x600 mnemoscheme gives ratios 0.5 and 0.667, so k
            // is 0.5 and the size becomes 800x450; images that fit are returned unchanged.
            if (size.Width > _mnemoscheme.Width || size.Height > _mnemoscheme.Height)
            {
                var k = _mnemoscheme.Width / size.Width < _mnemoscheme.Height / size.Height ? _mnemoscheme.Width / size.Width : _mnemoscheme.Height / size.Height;
                var width = size.Width * k;
                var height = size.Height * k;
                return new SizeF(width, height);
            }
            else
            {
                return new SizeF(size.Width, size.Height);
            }
        }

        #endregion

        public bool DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme, Primitive primitive)
        {
            // Dropping onto an existing primitive is not handled here.
            return false;
        }

        private static void LoadImagesFilePaths(ClipboardBoundObjectCollection list, Tools.Scripting.IScriptModuleClient mnemoscheme)
        {
            if (list != null)
            {
                ImagesFilePaths.Clear();
                var node = (ObjectTreeNode)Tools.Binding.Locator.AdjustContext(PresentationLocator.ValidContextTypeForThisType, mnemoscheme.Context);
                // Paths are collected only when the mnemoscheme's context resolves to an object
                // tree node; otherwise the list stays empty and no images are created.
                if (node != null)
                {
                    foreach (var t in list)
                    {
                        var tag = t as ClipboardBoundText;
                        if (tag != null)
                        {
                            ImagesFilePaths.Add(tag.Text);
                        }
                    }
                }
            }
        }
    }
}
