/*
 * Interactive editor for a RoundRect with a single form-edit handle whose local position equals
 * the two corner radii. The radii are kept signed like the width and height, so the handle stays
 * inside a figure drawn with a negative size, while the public getters return magnitudes. Dragging
 * clamps the handle into the corner quadrant and stores the result. Committing writes the absolute
 * handle coordinates to the primitive's radius setters, and cancelling reloads the radii from the
 * primitive.
 */
using System;
using System.Drawing;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
    public class RoundRectManipulator : ClosedFigureManipulator, IRoundRectProperty
    {
        #region ============  Data  ============

        protected float m_fRoundRadiusX;
        protected float m_fRoundRadiusY;

        #endregion


        #region ============  Properties  ============

        public virtual float RoundRadiusX
        {
            get => Math.Abs(m_fRoundRadiusX);
            set => m_fRoundRadiusX = value;
        }

        public virtual float RoundRadiusY
        {
            get => Math.Abs(m_fRoundRadiusY);
            set => m_fRoundRadiusY = value;
        }

        #endregion


        #region ============  Constructor  ============

        public RoundRectManipulator(RoundRect oPrimitive) : base(oPrimitive)
        {
            // Each radius is capped at half the side and takes the side's sign, e.g. width -40
            // with radius 30 gives -20.
            m_fRoundRadiusX = Math.Min(oPrimitive.RoundRadiusX, Math.Abs(oPrimitive.Width) / 2) * Math.Sign(oPrimitive.Width);
            m_fRoundRadiusY = Math.Min(oPrimitive.RoundRadiusY, Math.Abs(oPrimitive.Height) / 2) * Math.Sign(oPrimitive.Height);

            m_oEditFormHandles = new HandleList(1);
            m_oEditFormHandles.Add(new Handle(0));
            m_oEditFormHandles[0].X = m_fRoundRadiusX;
            m_oEditFormHandles[0].Y = m_fRoundRadiusY;
        }

        #endregion


        #region ============  Methods  ============

        /// <summary>
        /// The pointer position becomes the new radii after each coordinate is capped at half the
        /// side and forced to the side's sign, e.g. width 100 with pointer x 70 gives 50, and
        /// pointer x -10 gives 0.
        /// </summary>
        protected override bool SetEditFormHandle(int handleId, PointF ptLocal)
        {
            float RoundRadiusX = ptLocal.X;
            float RoundRadiusY = ptLocal.Y;

            if (Math.Abs(RoundRadiusX) > Math.Abs(Width / 2))
            {
                RoundRadiusX = (Width / 2);
            }

            if (Width > 0 && RoundRadiusX < 0)
            {
                RoundRadiusX = 0;
            }

            if (Width < 0 && RoundRadiusX > 0)
            {
                RoundRadiusX = 0;
            }

            if (Math.Abs(RoundRadiusY) > Math.Abs(Height / 2))
            {
                RoundRadiusY = (Height / 2);
            }

            if (Height > 0 && RoundRadiusY < 0)
            {
                RoundRadiusY = 0;
            }

            if (Height < 0 && RoundRadiusY > 0)
            {
                RoundRadiusY = 0;
            }

            m_oEditFormHandles[0].X = RoundRadiusX;
            m_oEditFormHandles[0].Y = RoundRadiusY;

            m_fRoundRadiusX = RoundRadiusX;
            m_fRoundRadiusY = RoundRadiusY;

            // Only the manipulator's copy has changed; the primitive is not touched until
            // OnStopChange commits.
            OnManipulatorChanged();
            return true;
        }

        /// <summary>
        /// Stops changing of properties and commits or cancels these changes.
        /// </summary>
        protected override void OnStopChange(bool bCommit)
        {
            base.OnStopChange(bCommit);

            RoundRect oRoundRect = (RoundRect) m_oPrimitive;

            // Cancel writes nothing back and restores the signed radii from the primitive.
            if (!bCommit)
            {
                GetPrimitiveProperties();
                return;
            }

            // The primitive keeps non-negative radii, so the signs are dropped; each setter
            // records its own undo step and rebuilds the figure.
            oRoundRect.RoundRadiusX = Math.Abs(m_oEditFormHandles[0].X);
            oRoundRect.RoundRadiusY = Math.Abs(m_oEditFormHandles[0].Y);
        }

        /// <summary>
        /// Get current object properties in manipulator.
        /// </summary>
        protected override void GetPrimitiveProperties()
        {
            RoundRect oRoundRect = (RoundRect) m_oPrimitive;

            // Same capping and sign rule as the constructor, recomputed from the primitive's
            // current size.
            if (oRoundRect.RoundRadiusX > (Math.Abs(oRoundRect.Width) / 2))
            {
                m_fRoundRadiusX = Math.Abs(oRoundRect.Width) / 2;
            }
            else
            {
                m_fRoundRadiusX = oRoundRect.RoundRadiusX;
            }

            m_fRoundRadiusX *= Math.Sign(oRoundRect.Width);

            if (oRoundRect.RoundRadiusY > (Math.Abs(oRoundRect.Height) / 2))
            {
                m_fRoundRadiusY = Math.Abs(oRoundRect.Height) / 2;
            }
            else
            {
                m_fRoundRadiusY = oRoundRect.RoundRadiusY;
            }

            m_fRoundRadiusY *= Math.Sign(oRoundRect.Height);

            base.GetPrimitiveProperties();
        }

        /// <summary>
        /// Places the handle at the signed radii so it follows the stored values.
        /// </summary>
        protected override void UpdateEditFormHandles()
        {
            m_oEditFormHandles[0].X = m_fRoundRadiusX;
            m_oEditFormHandles[0].Y = m_fRoundRadiusY;
        }

        /// <summary>
        /// Form edits of handle 0 get the round-radius undo name; every other case is handled by
        /// the base class.
        /// </summary>
        public override string GetUndoNames(int handleId, int nEditMode)
        {
            if (nEditMode == EditModes.FormEditMode)
            {
                if (handleId == 0) return Strings.UndoCommand_RoundRect_RoundRadius;
            }

            return base.GetUndoNames(handleId, nEditMode);
        }

        #endregion
    }
}
