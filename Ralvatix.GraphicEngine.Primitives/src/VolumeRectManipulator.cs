/*
 * Edits a VolumeRectangle's top and bottom bounds during an interactive change. It keeps a working
 * copy that is committed to the primitive, or reloaded from it, when the change ends. Fill brushes
 * and the inversion flag are copied from the primitive at construction. Handle 0 in form-edit mode
 * gets an undo name specific to bounds.
 */
using System;
namespace Ralvatix.GraphicEngine.Primitives
{
	public class VolumeRectManipulator : ClosedFigureManipulator, IVolumeRectProperty
	{
		protected float m_fTopBound;
		protected float m_fBottomBound;
		protected Ralvatix.Tools.Colors.BrushX m_oFillBrushTopBound;
		protected Ralvatix.Tools.Colors.BrushX m_oFillBrushBottomBound;
		protected bool m_bIsInversion;
		public virtual Single TopBound
		{
			// Reads report the magnitude, so a stored -3 reads as 3, while the setter keeps the
			// sign.
			get { return Math.Abs(m_fTopBound); }
			set { m_fTopBound = value; }
		}
		public virtual Single BottomBound
		{
			get { return Math.Abs(m_fBottomBound); }
			set { m_fBottomBound = value; }
		}
		public virtual Ralvatix.Tools.Colors.BrushX FillBrushTopBound
		{
			get { return m_oFillBrushTopBound; }
			set { m_oFillBrushTopBound = value; }
		}
		public virtual Ralvatix.Tools.Colors.BrushX FillBrushBottomBound
		{
			get { return m_oFillBrushBottomBound; }
			set { m_oFillBrushBottomBound = value; }
		}
		public virtual Boolean IsInversion
		{
			get { return m_bIsInversion; }
			set { m_bIsInversion = value; }
		}
		public VolumeRectManipulator(VolumeRectangle oPrimitive): base(oPrimitive)
		{
			m_oFillBrushTopBound = oPrimitive.FillBrushTopBound;
			m_oFillBrushBottomBound = oPrimitive.FillBrushBottomBound;
			m_bIsInversion = oPrimitive.IsInversion;
		}
		protected override void OnStopChange(Boolean bCommit)
		{
			base.OnStopChange(bCommit);
			VolumeRectangle oVolumeRect = (VolumeRectangle)m_oPrimitive;
			// A cancelled change reloads the working bounds from the primitive, discarding the
			// edits.
			if (!bCommit)
			{
				GetPrimitiveProperties();
				return;
			}
			// Commit writes the raw, signed fields, not the absolute values the properties return.
			oVolumeRect.TopBound = m_fTopBound;
			oVolumeRect.BottomBound = m_fBottomBound;
		}
		protected override void GetPrimitiveProperties()
		{
			VolumeRectangle oVolumeRect = (VolumeRectangle)m_oPrimitive;
			m_fTopBound = oVolumeRect.TopBound;
			m_fBottomBound = oVolumeRect.BottomBound;
			base.GetPrimitiveProperties();
		}
		public override string GetUndoNames(Int32 handleId, Int32 nEditMode)
		{
			if (nEditMode == EditModes.FormEditMode && handleId == 0)
				return Resources.Strings.UndoCommand_VolumeRect_Bound;
			return base.GetUndoNames(handleId, nEditMode);
		}
	}
}
