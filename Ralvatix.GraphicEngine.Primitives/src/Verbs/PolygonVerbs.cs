/*
 * Registers add-vertex and delete-vertex verbs for a polygon, each with a fixed Guid, a resource
 * label and an icon, and dispatches them to the owning Polygon.
 */
using System;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.GraphicEngine.Primitives.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Verbs
{
	public class PolygonVerbs: PrimitiveVerbs
	{
		private static readonly Guid Polygon_AddVertexId = new Guid("8FC12992-2970-4BC4-B939-AEA85B202E1D");
		private static readonly Guid Polygon_DelVertexId = new Guid("16179F9A-0DC5-44EF-BBC1-D2B559067F6F");
		#region конструкторы
		public PolygonVerbs(Polygon owner) : base(owner)
		{
			Verb vb1 = new Verb(Polygon_AddVertexId, Strings.Polygon_AddVertex, Strings.Polygon_AddVertex,
				LR.GetIcon("AddVertex.ico"));
			Verbs.Add(vb1);
			Verb vb2 = new Verb(Polygon_DelVertexId, Strings.Polygon_DelVertex, Strings.Polygon_DelVertex,
				LR.GetIcon("DelVertex.ico"));
			Verbs.Add(vb2);
		}
		#endregion
		#region методы
		/// <summary>
		/// Base verbs get the first chance. A matching id calls the polygon's handler with the
		/// point and tag and reports true, while any other id returns false.
		/// </summary>
		public override Boolean DoVerb(Guid id, PointF localPoint, Object tag)
		{
			if (base.DoVerb(id, localPoint, tag))
				return true;
			if (id.Equals(Polygon_AddVertexId))
			{
				((Polygon)Owner).DoVerbAddVertex(id, localPoint, tag);
				return true;
			}
			if (id.Equals(Polygon_DelVertexId))
			{
				((Polygon)Owner).DoVerbDelVertex(id, localPoint, tag);
				return true;
			}
			return false;
		}
		#endregion
	}
}
