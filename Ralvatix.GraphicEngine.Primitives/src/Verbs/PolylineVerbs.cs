/*
 * Provides the same pair of add-vertex and delete-vertex verbs as for polygons, under their own
 * Guids, and dispatches them to the owning Polyline.
 */
using System;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.GraphicEngine.Primitives.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Verbs
{
	public class PolylineVerbs: PrimitiveVerbs
	{
		private static readonly Guid Polyline_AddVertexId = new Guid("FA31EFA9-5D7A-4D44-A0D8-7EFE28CB3224");
		private static readonly Guid Polyline_DelVertexId = new Guid("CC2071BC-BEA6-49C1-B2F3-B9B36DA601F3");
		#region конструкторы
		/// <summary>
		/// Icons come from LR's weak cache, so these verbs share icon instances with the polygon
		/// verbs while those icons are alive.
		/// </summary>
		public PolylineVerbs(Polyline owner) : base(owner)
		{
			Verb vb1 = new Verb(Polyline_AddVertexId, Strings.Polyline_AddVertex, Strings.Polyline_AddVertex,
				LR.GetIcon("AddVertex.ico"));
			Verbs.Add(vb1);
			Verb vb2 = new Verb(Polyline_DelVertexId, Strings.Polyline_DelVertex, Strings.Polyline_DelVertex,
				LR.GetIcon("DelVertex.ico"));
			Verbs.Add(vb2);
		}
		#endregion
		#region методы
		/// <summary>
		/// A handled id returns true after the owner runs the verb. Base verbs are checked first,
		/// and other ids give false.
		/// </summary>
		public override Boolean DoVerb(Guid id, PointF localPoint, Object tag)
		{
			if (base.DoVerb(id, localPoint, tag))
				return true;
			if (id.Equals(Polyline_AddVertexId))
			{
				((Polyline)Owner).DoVerbAddVertex(id, localPoint, tag);
				return true;
			}
			if (id.Equals(Polyline_DelVertexId))
			{
				((Polyline)Owner).DoVerbDelVertex(id, localPoint, tag);
				return true;
			}
			return false;
		}
		#endregion
	}
}
