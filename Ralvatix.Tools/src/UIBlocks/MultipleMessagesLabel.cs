/*
 * A user control that draws its Text and, below it when there are additional messages, a bold
 * header followed by each message with an icon to its left. GetPreferredSize does all the layout:
 * it measures each piece, stores the rectangles in fields and returns their combined size. OnPaint
 * only draws into those stored rectangles, so it shows the current text and messages only after
 * GetPreferredSize has run again. Text wraps to the parent's client width minus its padding and a
 * vertical scroll bar width.
 */
namespace Ralvatix.Tools.UIBlocks
{
	#region Using Directives

	using System.Drawing;
	using System.Windows.Forms;

	using Ralvatix.Tools.Resources;

	using Message = System.Windows.Forms.Message;

	#endregion

	public partial class MultipleMessagesLabel : UserControl
	{
		public MultipleMessagesLabel()
		{
			InitializeComponent();
		}

		#region Properties

		/// <summary>
		/// The setter drops null and empty entries and resizes both rectangle arrays to the
		/// filtered count; for example, {"a", "", null, "b"} gives two messages and two rectangles
		/// of each kind, and a null value gives empty arrays.
		/// </summary>
		public string[] AdditionalMessages
		{
			get
			{
				return m_additionalMessages;
			}
			set
			{
				if( value == null )
				{
					m_additionalMessages = new string[ 0 ];
					m_additionalMessageIconRectangles = new System.Drawing.Rectangle[ 0 ];
					m_additionalMessageRectangles = new System.Drawing.Rectangle[ 0 ];

					return;
				}

				var messageList = new System.Collections.Generic.List<string>( value.Length );
				foreach( string message in value )
				{
					if( !string.IsNullOrEmpty( message ) )
						messageList.Add( message );
				}

				m_additionalMessages = messageList.ToArray();
				m_additionalMessageIconRectangles = new System.Drawing.Rectangle[ m_additionalMessages.Length ];
				m_additionalMessageRectangles = new System.Drawing.Rectangle[ m_additionalMessages.Length ];
			}
		}

		#endregion

		#region Events

		public override System.Drawing.Size GetPreferredSize( System.Drawing.Size proposedSize )
		{
			// Layout depends on the parent's width, so a fixed 50 by 50 is returned when there is
			// no parent.
			if( this.Parent == null || this.Text == null )
				return new System.Drawing.Size( 50, 50 );

			int left = this.ClientRectangle.X;
			int top = this.ClientRectangle.Y;
			// Only the width bounds word wrapping; the measured height comes from the wrapped
			// text.
			proposedSize.Height = 1;
			proposedSize.Width = this.Parent.ClientSize.Width - this.Parent.Padding.Horizontal - SystemInformation.VerticalScrollBarWidth;

			// The height of one line is used as the blank gap between the text, the header and
			// each message.
			int lineHeight = TextRenderer.MeasureText( "A", this.Font, proposedSize, s_flags ).Height;
			System.Drawing.Size textSize = TextRenderer.MeasureText( this.Text, this.Font, proposedSize, s_flags );
			m_textRectangle = new System.Drawing.Rectangle( left, top, 0, 0 );
			m_textRectangle.Width = textSize.Width;
			m_textRectangle.Height = textSize.Height;

			if( m_additionalMessageRectangles.Length != 0 )
			{
				m_additionalMessageHeaderRectangle = new System.Drawing.Rectangle( left, top, 0, 0 );
				using( System.Drawing.Font headerFont = FontHelper.CreateFont( this.Font, System.Drawing.FontStyle.Bold ) )
				{
					System.Drawing.Size headerSize = TextRenderer.MeasureText( Strings.AdditionalInfo, headerFont, proposedSize, s_flags );
					m_additionalMessageHeaderRectangle.Y = m_textRectangle.Bottom + lineHeight;
					m_additionalMessageHeaderRectangle.Width = headerSize.Width;
					m_additionalMessageHeaderRectangle.Height = headerSize.Height;
				}

				int nextTextTop = m_additionalMessageHeaderRectangle.Bottom + lineHeight;

				for( int messageIndex = 0; messageIndex != m_additionalMessages.Length; ++messageIndex )
				{
					m_additionalMessageIconRectangles[ messageIndex ] = new System.Drawing.Rectangle( left, top, s_icon.Width, s_icon.Height );
					// The icon's top sits one line above its message's top; for example, a header
					// bottom of 30 and a lineHeight of 13 put the first message at 43 and its icon
					// at 30.
					m_additionalMessageIconRectangles[ messageIndex ].Y = nextTextTop - lineHeight;
					// The wrap width is reduced by the icon width plus a 5-pixel gap, which
					// matches the X offset set below.
					System.Drawing.Size messageSize
						= TextRenderer.MeasureText(
							m_additionalMessages[ messageIndex ],
							this.Font,
							new System.Drawing.Size(
								proposedSize.Width - m_additionalMessageIconRectangles[ messageIndex ].Width - 5,
								proposedSize.Height ),
							s_flags );

					m_additionalMessageRectangles[ messageIndex ] = System.Drawing.Rectangle.Empty;
					m_additionalMessageRectangles[ messageIndex ].X = m_textRectangle.X + m_additionalMessageIconRectangles[ messageIndex ].Width + 5;
					m_additionalMessageRectangles[ messageIndex ].Y = nextTextTop;
					m_additionalMessageRectangles[ messageIndex ].Width = messageSize.Width;
					m_additionalMessageRectangles[ messageIndex ].Height = messageSize.Height;
					nextTextTop += m_additionalMessageRectangles[ messageIndex ].Height + lineHeight;
				}
			}

			// The union of all rectangles is the bounding box, and its size becomes the preferred
			// size.
			System.Drawing.Rectangle measuredRects = m_textRectangle;
			if( m_additionalMessageRectangles.Length != 0 )
			{
				measuredRects = System.Drawing.Rectangle.Union( measuredRects, m_additionalMessageHeaderRectangle );
				foreach( var rect in m_additionalMessageIconRectangles )
				{
					measuredRects = System.Drawing.Rectangle.Union( measuredRects, rect );
				}

				foreach( var rect in m_additionalMessageRectangles )
				{
					measuredRects = System.Drawing.Rectangle.Union( measuredRects, rect );
				}
			}

			// Requests a repaint so OnPaint uses the rectangles just computed.
			Invalidate();
			return measuredRects.Size;
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );

			// Before the first layout, m_textRectangle is Empty.
			TextRenderer.DrawText( e.Graphics, this.Text, this.Font, m_textRectangle, this.ForeColor, s_flags );

			if( m_additionalMessageRectangles.Length != 0 )
			{
				// The header uses the same bold font that was used to measure it, so it fits its
				// rectangle.
				using( System.Drawing.Font headerFont = FontHelper.CreateFont( this.Font, System.Drawing.FontStyle.Bold ) )
				{
					TextRenderer.DrawText( e.Graphics, Strings.AdditionalInfo, headerFont, m_additionalMessageHeaderRectangle, this.ForeColor, s_flags  );
				}

				for( int messageIndex = 0; messageIndex != m_additionalMessages.Length; ++messageIndex )
				{
					e.Graphics.DrawIcon( s_icon, m_additionalMessageIconRectangles[ messageIndex ].X, m_additionalMessageIconRectangles[ messageIndex ].Y );
					TextRenderer.DrawText( e.Graphics, m_additionalMessages[ messageIndex ], this.Font, m_additionalMessageRectangles[ messageIndex ], this.ForeColor, s_flags );
				}
			}
		}

		#endregion

		#region Class Private Data

		private System.Drawing.Rectangle m_textRectangle = System.Drawing.Rectangle.Empty;
		private System.Drawing.Rectangle[] m_additionalMessageIconRectangles = new System.Drawing.Rectangle[ 0 ];
		private System.Drawing.Rectangle m_additionalMessageHeaderRectangle = System.Drawing.Rectangle.Empty;
		private System.Drawing.Rectangle[] m_additionalMessageRectangles = new System.Drawing.Rectangle[ 0 ];

		/// <summary>
		/// This stays null until AdditionalMessages is set; it is only read when the rectangle
		/// arrays are non-empty, and only the setter can make them so.
		/// </summary>
		private string[] m_additionalMessages;

		private static readonly Icon s_icon = LR.GetIcon( "NextLevel.ico" );
		/// <summary>
		/// Measuring and drawing share these flags, so the text wraps the same way in both.
		/// </summary>
		private static readonly TextFormatFlags s_flags = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;

		#endregion
	}  // class MultipleMessagesLabel
}  // namespace Ralvatix.Tools.UIBlocks
