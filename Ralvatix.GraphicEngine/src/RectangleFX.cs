using System.Drawing;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Defines an object with a position, width, and height.
	/// </summary>
	public class RectangleFX
	{
        /// <summary>Stores the X-coordinate value of the upper-left corner of the structure.</summary>
        private float m_X;

		/// <summary>Stores the Y-coordinate value of the upper-left corner of this structure.</summary>
        private float m_Y;

		/// <summary>Stores the Width value of this structure.</summary>
        private float m_Width;

		/// <summary>Stores the Height value of this structure.</summary>
        private float m_Height;


        /// <summary>
        /// Initializes a new instance of the RectangleFX class.
        /// </summary>
        /// <param name="x">X - Specifies the X-coordinate of the upper-left corner of this RectangleF structure.</param>
        /// <param name="y">Y - Specifies the Y-coordinate of the upper-left corner of this RectangleF structure.</param>
        /// <param name="width">Specifies the width of this RectangleF structure.</param>
        /// <param name="height">Specifies the height of this RectangleF structure.</param>
        public RectangleFX(float x, float y, float width, float height)
        {
            // Width and height are stored as given and may be negative; a negative extent means
            // the rectangle runs left or up from (m_X, m_Y), and Inflate and Contains both honour
            // that.
            m_X = x;
            m_Y = y;
            m_Width = width;
            m_Height = height;
        }


        /// <summary>
		/// Inflates this Rectangle by the specified amount, x horizontal and y vertical
		/// </summary>
		/// <param name="x">X - The amount to inflate this Rectangle horizontally.</param>
		/// <param name="y">Y - The amount to inflate this Rectangle vertically.</param>
        public void Inflate( float x, float y)
        {
            // Determine which way inflate the rectangle
            //
            if( m_Width < 0 )
            {
                // With a negative width the rectangle extends left, so inflating moves X right and
                // makes the width more negative. Example: X=10, Width=-4, x=1 gives X=11,
                // Width=-6, covering 5..11.
                m_X += x;
                m_Width = m_Width - x * 2;
            }
            else
            {
                // Example: X=10, Width=4, x=1 gives X=9, Width=6, covering 9..15. A negative x
                // shrinks it, and the width can cross zero.
                m_X = m_X - x;
                m_Width = m_Width + x * 2;

            }

            // A width or height of exactly zero takes the positive branch here, while Contains
            // sends zero to its negative branch; both give the same bounds for zero.
            if( m_Height < 0 )
            {
                m_Y += y;
                m_Height = m_Height - y * 2;
            }
            else
            {
                m_Y = m_Y - y;
                m_Height = m_Height + y * 2;
            }

        }

        /// <summary>
        /// Returns a value indicating whether the specified Point is contained within this RectangleF structure. 
        /// </summary>
        /// <param name="ptTest">PTTest - The Point to test.</param>
        /// <returns>This method returns true if the specified Point is contained within this RectangleF structure; otherwise false.</returns>
        public bool Contains( PointF ptTest)
        {
            // Check the width
            //
            if( m_Width > 0 )
            {
                // Both edges are inclusive, so a point lying on the border counts as contained.
                if( ptTest.X < m_X || ptTest.X > ( m_X + m_Width ) )
                {
                    return false;
                }
            }
            else
            {
                // Zero width also lands here, and then only points with X equal to m_X pass.
                if( ptTest.X > m_X || ptTest.X < ( m_X + m_Width ) )
                {
                    return false;    
                }
            }

            // Check the height
            //
            if( m_Height > 0 )
            {
                // Same inclusive test as the horizontal check, applied to the vertical extent.
                if( ptTest.Y < m_Y || ptTest.Y > ( m_Y + m_Height ) )
                {
                    return false;
                }
            }
            else
            {
                // For a negative height, m_Y is the bottom edge and m_Y + m_Height is the top
                // edge.
                if( ptTest.Y > m_Y || ptTest.Y < ( m_Y + m_Height ) )
                {
                    return false;    
                }
            }


            return true;

        }

	}// End RectangleFX class

}// End namespace
