using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Reflection;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Represents ellipse object
	/// </summary>
	[Serializable]
	public class Ellipse : ClosedFigure
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public Ellipse()
			: base()
		{
			m_sName = ToString();
		}

		#region Serialize
		#region .Net serialization
		/// <summary>
		/// Serialization constructor
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Serialization context</param>
		protected Ellipse(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion .Net serialization

		#region Custom serialization
		/// <summary>
		/// Deserialization creator.
		/// It is recommend using this method for calling "deserialize." constructor!
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		/// <returns>New Ellipse object</returns>
		public static object Create(ICustomDeserializer deserializer)
		{
			// Follows the same creation pattern as BigArc: the constructor reads the data, then
			// OnDeserialization is called explicitly.
			Ellipse obj = new Ellipse(deserializer);
			obj.OnDeserialization(null);
			return obj;
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		protected Ellipse(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// An ellipse has no fields of its own, but a version number is still written and
			// checked, so fields can be added later behind a new version.
			int version = deserializer.ReadInt32();
			if (version == 1)
			{
				return;
			}
			throw new NotImplementedException(string.Format("Ralvatix.GraphicEngine.Primitives.Ellipse: Unknown serialize version \"{0}\"", version));
		}
		#endregion Custom serialization
		#endregion Serialize

		#region Serialize
		/// <summary>
		/// CustomSerialize is implemented in every primitive class for faster serialization of primitive
		/// </summary>
		/// <param name="serializer">Serializer</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			// This must stay after base.Serialize so the read order in the deserialization
			// constructor matches.
			serializer.Write(1);//Version
		}

		/// <summary>
		/// Serialize special function.
		/// Used only for serialization from V3.0.
		/// Not implemented in current version!
		/// </summary>
		/// <param name="deserializer">Deserializer</param>
		/// <exception cref="NotImplementedException">Not implemented in current version!</exception>
		public override void Deserialize(ICustomDeserializer deserializer)
		{
			throw new NotImplementedException();
		}
		#endregion Serialize

		/// <summary>
		/// Generates geometry figure
		/// </summary>
		/// <param name="primitiveProperty">Properties which are used for generating figure</param>
		public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
		{
			// IFigureProperty is enough here because an ellipse needs only the Shape and the size.
			IFigureProperty oEllipseFigure = primitiveProperty as IFigureProperty;
			if (oEllipseFigure == null)
			{
				base.GenerateFigure(primitiveProperty);
				return;
			}
			oEllipseFigure.Shape.Reset();
			// Unlike BigArc, Width and Height are passed as they are, with no absolute value or
			// mirroring matrix.
			oEllipseFigure.Shape.AddEllipse(0, 0, oEllipseFigure.Width, oEllipseFigure.Height);
			oEllipseFigure.Shape.CloseFigure();
		}

		/// <summary>
		/// See Primitive.ToString
		/// </summary>
		public override string ToString()
		{
			return Resources.Strings.Ellipse;
		}

		/// <summary>
		/// Primitive icon
		/// </summary>
		[Browsable(false)]
		public override Icon Icon
		{
			get
			{
				// As with BigArc, each read opens a new stream and returns a new Icon.
				using (System.IO.Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ralvatix.GraphicEngine.Primitives.Resources.Icons.PrimitiveEllipse.ico"))
				{
					return new Icon(iconStream);
				}
			}
		}
	}
}
