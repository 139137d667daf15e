/*
 * Adds no drawing of its own to StrightLine; it only changes the name, text, icon and
 * custom-format loading. Loading builds the line with the protected deserializer constructor, then
 * calls OnDeserialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Ralvatix.Tools.CustomSerialize;
using Res = Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// A straight line from the local point (0,0) to (Width, Height) that an AlgorithmSlider moves
	/// its element along.
	/// </summary>
	[Serializable]
	public class PathLine : StrightLine
	{
		public PathLine(): base()
		{
			m_sName = Res.Strings.PathLine;
		}

		protected PathLine(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}

		/// <summary>
		/// The "new" modifier hides StrightLine.Create, so the factory entry registered as
		/// "PathLine" produces this type rather than a plain StrightLine.
		/// </summary>
		public static new object Create(ICustomDeserializer deserializer)
		{
			PathLine line = new PathLine(deserializer);
			line.OnDeserialization(null);
			return line;
		}

		protected PathLine(ICustomDeserializer deserializer) : base(deserializer)
		{
		}

		public override string ToString()
		{
			return Res.Strings.PathLine;
		}

		[Browsable(false)]
		public override System.Drawing.Icon Icon
		{
			get
			{
				// Returns null when the embedded icon resource is missing, instead of throwing.
				using (System.IO.Stream str = System.Reflection.Assembly.GetExecutingAssembly().
					GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitivePathLine.ico"))
					return str != null ? new System.Drawing.Icon(str) : null;
			}
		}
	}
}
