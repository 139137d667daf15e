/*
 * Shows four brush previews in a 2×2 grid and lets the user pick one by clicking. Each cell is a
 * private Rect that keeps its bounds, an optional BrushX and a selected flag. The Resize handler
 * lays the cells out, OnPaint asks each cell to draw itself, and MouseDown or SelectedIndex moves
 * the selection. m_selected points at the selected cell or is null, and only that cell has its
 * Selected flag set. Callers fill cells through SetBrushX and read them back through
 * SelectedBrushX or GetBrushXFor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Colors;

namespace Ralvatix.Tools.BrushXDialog
{
   /// <summary>
   /// Summary description for PanelVariants.
   /// </summary>
   public class PanelVariants : System.Windows.Forms.Panel
   {
      #region Fields
      private System.ComponentModel.Container components = null;
      #endregion

      #region ctor
      public PanelVariants():
         base()
      {
         InitializeComponent();

         // Two-pixel gap between the cells and around the grid, used by the Resize layout.
         m_ptMargin = new Point( 2 , 2 );
         // Every slot gets a Rect so Draw, Contains and the layout never meet null; empty bounds
         // contain no point, so clicks before the first Resize select nothing.
         for( int i = 0 ; i < m_Variants.Length ;i++ )
            m_Variants[i] = new Rect( Rectangle.Empty );
      }
      #endregion
      #region Rect
      /// <summary>
      /// One grid cell; the border, fill and focus rectangles are all derived from BoundRect.
      /// </summary>
      private class Rect
      {
         #region Fields
         private Rectangle m_rtBound;
         private BrushX m_brushX;
         private bool m_isSelected;
         #endregion
         #region Prop
         public Rectangle BoundRect
         {
            get { return m_rtBound; }
            set { m_rtBound = value; }
         }
         /// <summary>
         /// For bounds (2,2,47,27), inflating gives (3,3,45,25) and then 44×24; DrawRectangle draws
         /// one pixel past the width and height, so the outline covers 45×25 pixels inside the
         /// cell.
         /// </summary>
         public Rectangle BorderRectangle
         {
            get
            {
               Rectangle rt = BoundRect;
               rt.Inflate( -1 , -1 );
               rt.Width--;
               rt.Height--;
               return rt;
            }
         }
         /// <summary>
         /// Two pixels inside the border; for the example above this is (5,5,40,20).
         /// </summary>
         public Rectangle FillRectangle
         {
            get
            {
               Rectangle rt = BorderRectangle;
               rt.Inflate( -2 , -2 );
               return rt;
            }
         }
         /// <summary>
         /// One pixel outside the cell, into the margin, so the focus outline does not cover the
         /// border; for the example it is (1,1,49,29).
         /// </summary>
         public Rectangle FocusRect
         {
            get
            {
               Rectangle rt = BoundRect;
               rt.Inflate( 1 , 1 );
               return rt;
            }
         }
         public bool Selected
         {
            get { return m_isSelected; }
            set { m_isSelected = value; }
         }
         public BrushX BrushX
         {
            get { return m_brushX; }
            set { m_brushX = value; }
         }
         #endregion
         #region ctor
         public Rect( Rectangle rtBound )
         {
            m_rtBound = rtBound;
         }
         public Rect( Rectangle rtBound , BrushX brushX ) : this ( rtBound )
         {
            m_brushX = brushX;
         }
         #endregion
         #region Methods
         public bool Contains( Point point )
         {
            return m_rtBound.Contains( point );
         }
         /// <summary>
         /// Replaces this cell's brush with a new gradient built from info.
         /// </summary>
         public void CreateBrush( GradientBrushInfo info )
         {
            Rectangle rt = FillRectangle;
            rt.Width++;
            rt.Height++;

            m_brushX = BrushX.CreateGradient( info );
         }
         /// <summary>
         /// Draws the border first, then the fill if a brush is set, then the focus outline for the
         /// selected cell; the brush is made for FillRectangle and disposed after each fill.
         /// </summary>
         public void Draw( Graphics g )
         {
            g.DrawRectangle( Pens.Black , BorderRectangle );

            if( BrushX != null )
            {
               using( Brush brush = BrushX.GetBrush( FillRectangle ) )
               {
                  g.FillRectangle( brush , FillRectangle );
               }
            }

            if( Selected )
               ControlPaint.DrawFocusRectangle( g , FocusRect );
         }
         #endregion
      }
      #endregion
      #region Variables
      /// <summary>
      /// Cells 0 to 3 sit top-left, top-right, bottom-left and bottom-right, as placed by the
      /// Resize handler.
      /// </summary>
      Rect[] m_Variants = new Rect[ 4 ];
      /// <summary>
      /// The selected cell or null; kept in step with each cell's Selected flag.
      /// </summary>
      Rect m_selected = null;
      Point m_ptMargin;

      #region Propery
      public Ralvatix.Tools.Colors.BrushX SelectedBrushX
      {
         // Null both when nothing is selected and when the selected cell has no brush yet.
         get { return m_selected == null ? null : m_selected.BrushX; }
      }
      public int SelectedIndex
      {
         // Found by reference comparison against the array; -1 means nothing is selected.
         get
         {
            if( m_selected != null )
               for( int i = 0 ; i < m_Variants.Length ; i++ )
                  if( m_selected == m_Variants[i] )
                     return i;
            return -1;
         }
         set
         {
            // Out-of-range values are ignored without repainting.
            if( value < 0 || value > m_Variants.Length - 1 )
               return;

            if( m_selected != null )
            {
               if( m_selected != m_Variants[value] )
               {
                  m_selected.Selected = false;
                  m_selected = m_Variants[value];
                  m_selected.Selected = true;
               }
            }
            else
            {
               m_selected = m_Variants[value];
               m_selected.Selected = true;
            }
            // Repaints even when value names the cell that is already selected.
            Invalidate();
         }
      }
      #endregion
      #endregion

      #region Methods
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing && components != null )
            components.Dispose();

         base.Dispose( disposing );
      }
      private void InitializeComponent()
      {
         this.Resize += new System.EventHandler(this.PanelVariants_Resize);
         this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelVariants_MouseDown);

      }
      protected override void OnPaint( PaintEventArgs e )
      {
         for( int i = 0 ; i < m_Variants.Length ; i++ )
            m_Variants[i].Draw( e.Graphics );
         base.OnPaint( e );
      }
      private void PanelVariants_Resize(object sender, System.EventArgs e)
      {
         // Each cell takes half of the space left after three margins per axis; a 100×60 panel
         // gives (100−6)/2 = 47 by (60−6)/2 = 27 cells, the first at (2,2).
         Rectangle rtbound = new Rectangle
            (
            m_ptMargin.X ,
            m_ptMargin.Y ,
            ( Width - 3 * m_ptMargin.X ) / 2 ,
            ( Height - 3 * m_ptMargin.Y ) / 2
            );

         // The rectangle moves right to (51,2), down to (51,31) for cell 3, then left to (2,31)
         // for cell 2, which is why cell 3 is assigned before cell 2.
         m_Variants[0].BoundRect = rtbound;
         rtbound.Offset( rtbound.Width + m_ptMargin.X , 0 );
         m_Variants[1].BoundRect = rtbound;
         rtbound.Offset( 0 , rtbound.Height + m_ptMargin.Y );
         m_Variants[3].BoundRect = rtbound;
         rtbound.Offset( - ( rtbound.Width + m_ptMargin.X ) , 0 );
         m_Variants[2].BoundRect = rtbound;
      }
      private void PanelVariants_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         // The first cell that contains the point wins; a click outside every cell keeps the
         // current selection.
         Point pt = new Point( e.X , e.Y );
         for( int i = 0 ; i < m_Variants.Length ; i++ )
         {
            if( m_Variants[i].Contains( pt ) )
            {
               if( m_selected != null )
                  m_selected.Selected = false;
               m_Variants[i].Selected = true;
               m_selected = m_Variants[i];

               this.Invalidate();
               return;
            }
         }
      }
      public void Reset()
      {
         // Clears every brush and selection, leaving SelectedIndex at -1; it does not repaint.
         for( int i = 0 ; i < m_Variants.Length ; i++ )
         {
            m_Variants[i].BrushX = null;
            m_Variants[i].Selected = false;
         }
         m_selected = null;
      }
      public void SetBrushX( int variantNum , GradientBrushInfo info )
      {
         // Only 0 to 3 create a brush; any other number changes nothing but still repaints.
         switch( variantNum )
         {
            case 0:
               m_Variants[0].CreateBrush( info );
               break;
            case 1:
               m_Variants[1].CreateBrush( info );
               break;
            case 2:
               m_Variants[2].CreateBrush( info );
               break;
            case 3:
               m_Variants[3].CreateBrush( info );
               break;
         }
         this.Invalidate();
      }
      /// <summary>
      /// variantNum must be 0 to 3, since it indexes the array directly.
      /// </summary>
      public BrushX GetBrushXFor( int variantNum )
      {
         return m_Variants[variantNum].BrushX;
      }
      #endregion
   }
}
