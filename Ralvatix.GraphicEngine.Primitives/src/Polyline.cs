/*
 * Keeps a polyline as an ordered list of vertices in local coordinates, draws it as the segments
 * between consecutive vertices, and keeps the primitive's position and size fitted to those
 * vertices. Inserting, removing or moving a vertex, or replacing the whole list, raises the
 * changing and changed notifications and records an undo command while undo is enabled. Unless
 * updates are locked, OnPrimitiveChanged refits the bounds through RecalculateBoundRect, so the
 * smallest vertex coordinates become zero and one anchor vertex keeps its place on the host. The
 * list is persisted under the "VertexList" key for .NET serialization, or as a version-1 record in
 * the custom stream. Add- and delete-vertex verbs are offered by testing a point against vertex
 * handles and segments.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.GraphicEngine.Primitives.UndoCommands;
using Ralvatix.GraphicEngine.Primitives.Verbs;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.UndoCommands;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Polyline primitive.
	/// </summary>
	[Serializable()]
	public class Polyline: Figure, IPolylineProperty
	{
		/// <summary>
		/// The default shape is two vertices on the diagonal of the current Width x Height box,
		/// starting at the origin.
		/// </summary>
		public Polyline()
		{
			// ToString returns the localized polyline caption, so that caption becomes the initial
			// name.
			m_sName = this.ToString();
			m_vertexList = new ArrayList();
			m_verbs = new PolylineVerbs(this);

			// Create default rectangle
			m_vertexList = new ArrayList(4);
			RectangleF rtFigure = new RectangleF(0, 0, Width, Height);
			// After normalizing, the rectangle's width and height are not negative, so the second
			// vertex lies to the lower right of the first.
			rtFigure = Helpers.NormalizeRect(rtFigure);
			m_vertexList.Add(new PointF(0, 0));
			m_vertexList.Add(new PointF(rtFigure.Width, rtFigure.Height));
            base.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
			// Only the outline is hit-tested, because an open polyline has no interior to click.
			HitTestMode = HitTestModes.OutlineOnly;
		}

		/// <summary>
		/// Constructor for Deserialization.
		/// </summary>
		protected Polyline(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Verbs are not stored in the serialized data, so they are rebuilt bound to this
			// instance.
			m_verbs = new PolylineVerbs(this);
			m_vertexList = (ArrayList)info.GetValue("VertexList", typeof(ArrayList));
		}

        /// <summary>
        /// Factory for the custom stream: it builds the object, then runs OnDeserialization, which
        /// a constructor alone does not run.
        /// </summary>
        static public object Create(ICustomDeserializer deserializer)
        {
            Polyline p = new Polyline(deserializer);
            ((Primitive)p).OnDeserialization(null);

            return p;
        }

        protected Polyline(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The version tag is read after the base class has read its own data, matching the
            // order Serialize writes them in.
            int nSerializeVersion = deserializer.ReadInt32();
            if (nSerializeVersion == 0x00000001)
            {
                m_verbs = new PolylineVerbs(this);

                // Version 1 layout: a vertex count, then one X and one Y float for each vertex.
                int nVertexListCount = deserializer.ReadInt32();
                m_vertexList = new ArrayList(nVertexListCount);
                for (int i = 0; i < nVertexListCount; ++i)
                {
                    m_vertexList.Add(new PointF(deserializer.ReadSingle(),
                        deserializer.ReadSingle()));
                }
            }
            else
            {
                // Any version other than 1 stops loading with an exception.
                throw new NotImplementedException(string.Format("Ralvatix.GraphicEngine.Primitives.Polyline: Unknown serialize version \"{0}\"",
                    nSerializeVersion));
            }
        }

		/// <summary>
		/// Получает массив вершин.
		/// </summary>
		[SortIndex(41)]
		[Browsable(true)]
		[LCategory("PrimitivePolyline")]
		[LDisplayName("Property_VertexList")]
		[LDescription("Description_VertexList")]
        [System.ComponentModel.Editor(typeof(VertexListEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(VertexListTypeConverter))]
		public virtual ArrayList VertexList
		{
			// Returns the live list, so callers that change it directly skip the undo record and
			// change notifications.
			get {return m_vertexList;}
			set
			{
				object oTransaction=null;

				try
				{
					OnPrimitiveChanging();

					PropertyBeforeChange("VertexList");

					if(CanUndo())
					{
						string sCaption = String.Format(Strings.UndoCommand_Primitive_Property, Strings.Property_VertexList);
						// The undo command gets the list that is still current, captured before
						// the assignment below replaces it.
						SimplePrimitiveUndoCommand oUndoCommand =
							new SimplePrimitiveUndoCommand(sCaption, this, "VertexList", VertexList);
						oTransaction = UndoPolicy.BeginTransaction(oUndoCommand);
					}
				
					// The reference is stored as given; the list is not copied.
					m_vertexList = value;
	
					PropertyAfterChange("VertexList");
					OnPrimitiveChanged();
				}
				finally
				{				
					// The commit sits in finally, so the transaction opened above is closed even
					// if a change handler throws.
					if(CanUndo())
						UndoPolicy.CommitTransaction(oTransaction);
				}
			}
		}

		[Browsable(false)]
		public override PrimitiveVerbs Verbs
		{
			// Verbs in the property grid are hidden.
			get {return m_verbs;}
		}

		/// <summary>
		/// Clone the Primitive.
		/// </summary>
		/// <returns>The deep copy of the primitive.</returns>
		public override object Clone()
		{
			Polyline p = (Polyline)base.Clone();
			// The vertex list is copied, so editing the clone's vertices does not move the
			// original's; PointF elements are values.
			p.m_vertexList = (ArrayList)m_vertexList.Clone();
			// The verbs must point at the clone, not at the object it was copied from.
			p.m_verbs = new PolylineVerbs(p);
			return p;
		}

		/// <summary>
		/// Populates a SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data.</param>
		/// <param name="context">The destination (see StreamingContext) for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key must match the one read by the SerializationInfo constructor.
			info.AddValue("VertexList", m_vertexList);
			base.GetObjectData(info, context);
		}

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // Writes version 1, then the count, then each X and Y, matching the custom
            // constructor's reader.
            serializer.Write(0x00000001);
            serializer.Write(m_vertexList.Count);
            foreach (PointF pt in m_vertexList)
            {
                serializer.Write(pt.X);
                serializer.Write(pt.Y);
            }
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }

		/// <summary>
		/// Insert new vertex into collection.
		/// </summary>
		/// <param name="nIndex">Index for insert.</param>
		/// <param name="ptLocal">New vertex.</param>
		/// <returns>Insert index.</returns>
		public int InsertVertex(int nIndex, PointF ptLocal)
		{
			OnPrimitiveChanging();

			int nFinalIndex = nIndex;

			// The host position is taken before RecalculateBoundRect moves the local origin, so
			// the undo command gets a stable point.
			PointF pt = LocalToHost(ptLocal);

			// -1 appends the vertex and returns its new index; any other index goes through
			// ArrayList.Insert and is returned unchanged.
			if(nIndex == -1)
			{
				nFinalIndex = m_vertexList.Add(ptLocal);		
			}
			else
			{
				m_vertexList.Insert(nIndex, ptLocal);
			}

			// Anchor 0 keeps the first vertex in place on the host while the bounds are refitted.
			RecalculateBoundRect(0);
			OnPrimitiveChanged();

			if(CanUndo())
			{
				object oTransaction=null;

				try
				{
					// The undo command gets the requested index, which may be -1, and the
					// host-space point.
					PolylineAddVerexUndoCommand oUndo = new PolylineAddVerexUndoCommand(Strings.UndoCommand_Change_Figure, this, nIndex, pt);
					oTransaction = UndoPolicy.BeginTransaction(oUndo);
				}
				finally
				{				
					if(CanUndo())
						UndoPolicy.CommitTransaction(oTransaction);
				}
			}

			return nFinalIndex;
		}

		/// <summary>
		/// Delete vertex.
		/// </summary>
		/// <param name="nIndex">Vertex index for delete</param>
		public void RemoveVertex(int nIndex)
		{
			// A polyline never drops below two vertices; at two, the call does nothing.
			if(m_vertexList.Count<=2)
				return;

			OnPrimitiveChanging();

			// The removed vertex's host position is captured before removal and refit shift the
			// other vertices.
			PointF pt = (PointF)m_vertexList[nIndex];
			pt = LocalToHost(pt);

			m_vertexList.RemoveAt(nIndex);
			RecalculateBoundRect(0);
			OnPrimitiveChanged();

			if(CanUndo())
			{
					object oTransaction=null;

					try
					{
						PolylineDelVerexUndoCommand oUndo = new PolylineDelVerexUndoCommand(Strings.UndoCommand_Change_Figure, this, nIndex, pt);
						oTransaction = UndoPolicy.BeginTransaction(oUndo);
					}
					finally
					{				
						if(CanUndo())
							UndoPolicy.CommitTransaction(oTransaction);
					}
			}
		}

		/// <summary>
		/// Update vertex coordinates.
		/// </summary>
		/// <param name="nIndex">Index for update</param>
		/// <param name="ptLocal">New vertex location.</param>
		public void SetVertex(int nIndex, PointF ptLocal)
		{
			// Public entry: the notifications wrap InternalSetVertex, which the manipulator calls
			// directly without them.
			OnPrimitiveChanging();
			InternalSetVertex(nIndex, ptLocal);
			OnPrimitiveChanged();
		}

		internal void InternalSetVertex(int nIndex, PointF ptLocal)
		{
			// Undo command
			PointF ptOldLocal = (PointF)m_vertexList[nIndex];
			// Both old and new positions go to the undo command in host coordinates, which stay
			// valid after the refit.
			ptOldLocal = LocalToHost(ptOldLocal, true);
			PointF ptNewHost = LocalToHost(ptLocal, true);

			m_vertexList[nIndex] = ptLocal;
			// A moved vertex cannot be the fixed point, so moving vertex 0 anchors vertex 1, and
			// any other move anchors vertex 0.
			if (nIndex == 0)
			{
				RecalculateBoundRect(1);
			}
			else
			{
				RecalculateBoundRect(0);
			}

			if(CanUndo())
			{
				object oTransaction=null;

				try  
				{
					PolylineSetVerexUndoCommand oUndo =
						new PolylineSetVerexUndoCommand(Strings.UndoCommand_Change_Figure, this, nIndex, ptOldLocal, ptNewHost);
					oTransaction = UndoPolicy.BeginTransaction(oUndo);
				}
				finally
				{				
					if(CanUndo())
						UndoPolicy.CommitTransaction(oTransaction);
				}
			}
		}

		/// <summary>
		/// Generate shape of figure.
		/// </summary>
		/// <param name="primitiveProperty"></param>
		public override void GenerateFigure(IPrimitiveProperty primitiveProperty)
		{
			// Property sets that are not polyline properties fall back to the base figure.
			IPolylineProperty polylineProp = primitiveProperty as IPolylineProperty;
			if(polylineProp == null)
			{
				base.GenerateFigure(primitiveProperty);
				return;
			}
			
			polylineProp.Shape.Reset();

			// Segments join vertices i-1 and i with no closing segment, so n vertices give n-1
			// segments.
			for(int i=1; i < polylineProp.VertexList.Count; ++i)
			{
				polylineProp.Shape.AddLine((PointF)polylineProp.VertexList[i-1], 
					(PointF)polylineProp.VertexList[i]);
			}
		}

		/// <summary>
		/// Interactive editing works on a PolylineManipulator, which holds its own copy of the
		/// vertices.
		/// </summary>
		protected override Manipulator CreateManipulator()
		{
			return new PolylineManipulator(this);
		}

		/// <summary>
		/// Пересчитывает габaритный прямоугольник так, чтобы в него вместились все вершины.
		/// </summary>
		/// <remarks>
		/// Координаты меняются таким образом, чтобы вершина с указанным индексом (nIncludeHandle)
		/// оставалась на своем месте при увеличении или уменьшении габаритного прямоугольника.
		/// </remarks>
		/// <param name="nIncludeHandle">Индекс вершины, которая не будет перемещаться.</param>	
		
		protected void RecalculateBoundRect(int nIncludeHandle)
		{
			// During the scan, Width and Height hold the maximum X and Y; subtracting the minimums
			// afterwards turns them into sizes.
			RectangleF rt = RectangleF.Empty;
			PointF pt = (PointF)m_vertexList[0];
			rt.X = rt.Width = pt.X;
			rt.Y = rt.Height = pt.Y;
			for(int i=1; i<m_vertexList.Count; ++i)
			{
				pt = (PointF)m_vertexList[i];
				if(pt.X < rt.X)	
					rt.X = pt.X;
				if(pt.X > rt.Width)	
					rt.Width = pt.X;
				if(pt.Y < rt.Top)	
					rt.Y = pt.Y;
				if(pt.Y > rt.Height)	
					rt.Height = pt.Y;
			}
			// Example: vertices (5,10) and (25,4) give X 5, Y 4, width 20, height 6.
			rt.Width -= rt.X;
			rt.Height -= rt.Y;

			PointF oldCoord = PointF.Empty, oldPos;
			// The shift runs only when the minimum is not already at the origin; the example's
			// vertices become (0,6) and (20,0).
			if(rt.X != 0 || rt.Y != 0)
			{
				// Запоминаем координаты stop-точки.
				pt = (PointF)m_vertexList[nIncludeHandle];
				oldCoord.X = pt.X;
				oldCoord.Y = pt.Y;
				// The anchor's host position before the refit is compared later with its position
				// after the refit.
				oldCoord = LocalToHost(oldCoord);

				for(int i=0; i<m_vertexList.Count; ++i)
				{
					pt = (PointF)m_vertexList[i];
					pt.X -= rt.X;
					pt.Y -= rt.Y;
					m_vertexList[i] = pt;
				}

			}

			// Before-notifications fire in X, Y, Width, Height order, and the after-notifications
			// below fire in reverse.
			PropertyBeforeChange("X");
			PropertyBeforeChange("Y");
			PropertyBeforeChange("Width");
			PropertyBeforeChange("Height");
			// A straight horizontal or vertical polyline has zero extent on one axis; that axis
			// gets a size of 1 instead.
			if(rt.Width == 0) rt.Width = 1;
			if(rt.Height == 0) rt.Height = 1;
			SetWidthAndHeight(rt.Width, rt.Height);
			// The origin moves by the amount the vertices were shifted, so in the example X grows
			// by 5 and Y by 4.
			m_fX += rt.X;
			m_fY += rt.Y;

			// Корректируем координаты x,y с учетом stop-точки.
			pt = (PointF)m_vertexList[nIncludeHandle];
			oldPos = PointF.Empty;
			// With no shift, both positions stay empty and no correction is applied.
			if(rt.X != 0 || rt.Y != 0)
			{
				oldPos.X = pt.X;
				oldPos.Y = pt.Y;
				oldPos = LocalToHost(oldPos);
			}
			// Any drift of the anchor's host position between before and after is subtracted, so
			// the anchor does not move on screen.
			m_fX -= oldPos.X - oldCoord.X;
			m_fY -= oldPos.Y - oldCoord.Y;

            this.OnBoundsChanged();
			
			PropertyAfterChange("Height");
			PropertyAfterChange("Width");
			PropertyAfterChange("Y");
			PropertyAfterChange("X");
		}

		/// <summary>
		/// Each vertex is scaled by the ratio of new to old size; with width 20 becoming 40, x 5
		/// becomes 10.
		/// </summary>
		protected override void OnChangeSizes(float fOldWidth, float fOldHeight, float fNewWidth, float fNewHeight)
		{
			for (int i = 0; i < m_vertexList.Count; i++)
			{
				PointF pt = (PointF)m_vertexList[i];
				m_vertexList[i] = new PointF(fNewWidth * (pt.X / fOldWidth), fNewHeight * (pt.Y / fOldHeight));
			}
		}

		protected override void OnPrimitiveChanged()
		{
			// When lock update properties, don't change anything.
			if(!IsLockUpdate)
			{
				// The loop runs at most once: for a non-empty list it refits with vertex 0 as the
				// anchor, and an empty list is skipped.
				for (int i=0; i<m_vertexList.Count; ++i)
				{		
					RecalculateBoundRect(i);
					break;	// Всего 1 вершина может переместиться так как перемещаеться всего 1 стопер,
							// а вершины редактируемого объекта ничего не задают - они задают габаритный
							// прямоугольник и используются при создании редактирующего объекта.
				}
			}
			base.OnPrimitiveChanged();
		}

		/// <summary>
		/// The base bounds grow by half the line width plus one on every side, so thick strokes are
		/// not clipped.
		/// </summary>
		public override RectangleF GetBounds(bool isOutlined, bool allLevels)
		{
			RectangleF rt = base.GetBounds(isOutlined, allLevels);
			rt.Inflate(LineWidth / 2 + 1, LineWidth / 2 + 1);
			return rt;
		}

		protected internal void DoVerbAddVertex(Guid guid, PointF ptLocal, object tag)
		{
			// A pen at least 5 wide makes thin lines easier to hit.
			using(GraphicsPath gp = new GraphicsPath())
			using(Pen pen = LineWidth < 5 ? new Pen(Color.Black, 5) : LinePen)
			{
				// The loop also tests the closing segment from the last vertex back to the first;
				// with 3 vertices, i=3 tests v2 to v0.
				for (int i = 1; i <= m_vertexList.Count; i++)
				{
					PointF pt1, pt2;
					if (i == m_vertexList.Count)
					{
						pt1 = (PointF)m_vertexList[i - 1];
						pt2 = (PointF)m_vertexList[0];
					}
					else
					{
						pt1 = (PointF)m_vertexList[i - 1];
						pt2 = (PointF)m_vertexList[i];
					}
					gp.AddLine(pt1, pt2);
					if (gp.IsOutlineVisible(ptLocal, pen))
					{
						// Inserting at i places the new vertex between i-1 and i; for the closing
						// segment, i equals Count, so it is appended.
						InsertVertex(i, ptLocal);
						return;
					}
					// The path is cleared so each test sees one segment only, and the first
					// segment hit wins.
					gp.Reset();
				}
			}
		}

		/// <summary>
		/// Removes the first vertex whose handle square contains the point; RemoveVertex keeps at
		/// least two vertices.
		/// </summary>
		protected internal void DoVerbDelVertex(Guid guid, PointF ptLocal, object tag)
		{
			for (int i = 0; i < m_vertexList.Count; i++)
			{
				PointF pt = (PointF) m_vertexList[i];
				// The handle box here is scaled by zoom, as in GetVerbByPointHelper.
				if (ptLocal.X >= pt.X - Defines.HandleSize/2 / this.Host.Zoom && ptLocal.X <= pt.X + Defines.HandleSize/2 / this.Host.Zoom &&
					ptLocal.Y >= pt.Y - Defines.HandleSize/2 / this.Host.Zoom && ptLocal.Y <= pt.Y + Defines.HandleSize/2 / this.Host.Zoom)
				{
					RemoveVertex(i);
					return;
				}
			}
		}

		public override string ToString()
		{
			// The same localized caption serves as the default name.
			return Strings.Polyline;
		}

		[Browsable(false)]
		public override Icon Icon
		{
			get
			{
				return Ralvatix.GraphicEngine.Primitives.Resources.LR.GetIcon("PrimitivePolyline.ico");
			}
		}

		/// <summary>
		/// Adds vertex verbs to the base verbs, but only when the host is a HostOnControlDesign in
		/// form edit mode.
		/// </summary>
		protected override void GetVerbByPointHelper(PointF ptLocal, ArrayList oList)
		{
			base.GetVerbByPointHelper(ptLocal, oList);

			// Check vertexes
			bool isInserted = false;
			HostOnControlDesign host = this.Host as HostOnControlDesign;
			if (host != null && host.EditMode == EditModes.FormEditMode)
			{
				foreach(PointF pt in m_vertexList)
				{
					// The handle square's half-size is divided by zoom, so handles keep the same
					// size on screen.
					if (ptLocal.X >= pt.X - Defines.HandleSize/2 / this.Host.Zoom && ptLocal.X <= pt.X + Defines.HandleSize/2 / this.Host.Zoom &&
						ptLocal.Y >= pt.Y - Defines.HandleSize/2 / this.Host.Zoom && ptLocal.Y <= pt.Y + Defines.HandleSize/2 / this.Host.Zoom)
					{
						foreach(Verb oVerb in this.m_verbs.Verbs)
						{
							Guid guid = oVerb.Id;
							// Over a handle, the delete verb, matched by its fixed GUID, is
							// offered only while more than two vertices remain.
							if(guid.ToString().ToUpper() == "CC2071BC-BEA6-49C1-B2F3-B9B36DA601F3" && m_vertexList.Count > 2)
							{
								oList.Add(oVerb);
								isInserted = true;
								break;
							}
						}
					}
				}

				if (!isInserted)
				{
					Pen pen = null;
					try
					{
						// Если линия слишком тонкая - используем более толстое перо
						if (LineWidth < 5)
							pen = new Pen(Color.Black, 5);
						else
							pen = LinePen;

						// Shape holds only the drawn segments, so unlike DoVerbAddVertex, the
						// closing segment does not count here.
						if (Shape.IsOutlineVisible(ptLocal, pen))
						{
							foreach (Verb oVerb in this.m_verbs.Verbs)
							{
								Guid guid = oVerb.Id;
								// The add-vertex verb is matched by its own fixed GUID.
								if (guid.ToString().ToUpper() == "FA31EFA9-5D7A-4D44-A0D8-7EFE28CB3224")
								{
									oList.Add(oVerb);
									break;
								}
							}
							return;
						}
					}
					finally
					{
						if(pen!=null)
							pen.Dispose();
					}
				}
			}
		}

		//////////////////////////////////////////////////////////////////////////

		private ArrayList m_vertexList;

		/// <summary>
		/// Rebuilt in every constructor and in Clone, so it always refers to this instance.
		/// </summary>
		private PolylineVerbs m_verbs;
	}
}
