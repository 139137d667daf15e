/*
 * Adds the image's size-to-image-size action to the verbs a primitive offers, with its label and
 * icon taken from resources, and routes its invocation to the Image owner.
 */
using System;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.GraphicEngine.Primitives.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Verbs
{
	public class ImageVerbs: PrimitiveVerbs
	{
		private static readonly Guid Image_SizeToImageSizeId = new Guid("16179F9A-0DC5-44EF-BBC1-D2B559067F61");
		#region конструкторы
		public ImageVerbs(Image owner) : base(owner)
		{
			Verb vb1 = new Verb(Image_SizeToImageSizeId, Strings.Image_SizeToImageSize, Strings.Image_SizeToImageSize,
				LR.GetIcon("SizeToImageSize.ico"));
			Verbs.Add(vb1);
		}
		#endregion
		#region методы
		public override Boolean DoVerb(Guid id, PointF localPoint, Object tag)
		{
			// Base verbs are tried first, and false means the id matches none of them.
			if (base.DoVerb(id, localPoint, tag))
				return true;
			if (id.Equals(Image_SizeToImageSizeId))
			{
				((Image)Owner).DoVerbSizeToImageSize(id, localPoint, tag);
				return true;
			}
			return false;
		}
		#endregion
	}
}
