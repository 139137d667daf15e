/*
 * Defines a primitive that draws nothing, supplies no manipulator and answers every hit test with
 * itself. Its geometry and visibility overrides just forward to the base, adding attributes that
 * hide them from property grids or mark them Transform(false). Its edit flags refuse deletion,
 * z-order moves and grouping unless a subclass overrides them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Ralvatix.GraphicEngine.BasePrimitives
{
    [Serializable]
	public class ReducedPrimitive : Primitive, IEditConstraint
	{
		public ReducedPrimitive()
		{
		}

        /// <summary>
        /// The serialization runtime calls this constructor to rebuild instances, so it forwards
        /// the data to the base.
        /// </summary>
        protected ReducedPrimitive(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

		protected override void OnDraw(System.Drawing.Graphics g, Region clipRegion)
		{
		}

		protected override HitTestInfo HitTest(PointF ptLocal)
		{
			// The point is never read, so any location resolves to this primitive.
			return new HitTestInfo(this, 0, 0, true);
		}

        protected override Manipulator CreateManipulator()
        {
            // Returning null supplies no manipulator.
            return null;
        }

		[Browsable(false), Transform(false)]
        public override float X
		{
			get
			{
				return base.X;
			}
			set
			{
				base.X = value;
			}
		}

		[Browsable(false), Transform(false)]
        public override float Y
		{
			get
			{
				return base.Y;
			}
			set
			{
				base.Y = value;
			}
		}

		[Browsable(false), Transform(false)]
        public override float Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				base.Width = value;
			}
		}

		[Browsable(false), Transform(false)]
        public override float Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				base.Height = value;
			}
		}

		[Browsable(false)]
        public override int Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		[Transform(false)]
		public override VisibilityX Visibility
		{
			get
			{
				return base.Visibility;
			}
			set
			{
				base.Visibility = value;
			}
		}

		/// <summary>
		/// Virtual so a subclass can allow deletion, as with the two flags below.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanDelete
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public virtual bool CanForwardBackward
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public virtual bool CanGroupUngroup
		{
			get
			{
				return false;
			}
		}
	}
}
