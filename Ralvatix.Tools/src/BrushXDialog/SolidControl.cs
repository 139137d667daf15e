/*
 * Edits a solid BrushX through an embedded CtrlStandardColor picker. Picking a color rebuilds
 * m_brushX as a solid brush of that color. An accepted assignment to SelectedBrush instead pushes
 * the brush's color into the picker. Both routes end in OnChanged, which repaints and passes
 * m_brushX to BrushXChanged listeners.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Colors;

namespace Ralvatix.Tools.BrushXDialog
{
   public class SolidControl : System.Windows.Forms.UserControl
   {
      #region Fields
      private System.ComponentModel.Container components = null;
      private CtrlStandardColor control_Colors;
      private BrushX m_brushX;

      public event BrushXChangedEventHandler BrushXChanged;
      #endregion

      #region Properties
      [Browsable( false )]
      [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
      public BrushX SelectedBrush
      {
         get { return m_brushX; }
         set
         {
            // Null clears the picker to Color.Empty but leaves m_brushX unchanged, so listeners
            // receive the previous brush.
            if( value == null )
               control_Colors.SelectedColor = System.Drawing.Color.Empty;
            else
            {
               // A brush that is not solid is ignored: no state changes and no event is raised.
               if( value.BrushXType != BrushXTypes.Solid )
                  return;
               if( value.BrushXType == BrushXTypes.Solid )
                  control_Colors.SelectedColor = value.ForegroundColor;
               // Keeps value.Clone() rather than the caller's instance.
               m_brushX = ( BrushX ) value.Clone();
            }

            OnChanged();
         }
      }
      #endregion

      #region ctor
      public SolidControl()
      {
         InitializeComponent();
         // Double-buffered user painting for the Invalidate(true) repaints done in OnChanged.
         SetStyle( System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer , true );
         UpdateStyles();
      }
      public SolidControl( ColorX color ):this()
      {
         // Builds the starting solid brush from color, then shows the same color in the picker.
         m_brushX = BrushX.CreateSolid( color.Color );
         control_Colors.SelectedColor = color.Color;
      }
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
         this.control_Colors = new Ralvatix.Tools.Colors.CtrlStandardColor();
         this.SuspendLayout();
         // 
         // control_Colors
         // 
         this.control_Colors.BackColor = System.Drawing.SystemColors.Control;
         this.control_Colors.Location = new System.Drawing.Point(0, 0);
         this.control_Colors.Name = "control_Colors";
         this.control_Colors.SelectedColor = System.Drawing.Color.Empty;
         this.control_Colors.Size = new System.Drawing.Size(264, 198);
         this.control_Colors.TabIndex = 0;
         this.control_Colors.SelectedChanged += new System.EventHandler(this.control_Colors_SelectedChanged);
         // 
         // SolidControl
         // 
         this.Controls.Add(this.control_Colors);
         this.Name = "SolidControl";
         this.Size = new System.Drawing.Size(264, 200);
         this.ResumeLayout(false);

      }
      #region OnEvent 
      private void OnChanged()
      {
         // Invalidate(true) repaints the child picker as well as this control.
         Invalidate( true );
         if( BrushXChanged != null )
            BrushXChanged( this , new BrushXChangedEventArgs( m_brushX )  );
      }
      #endregion

      #region ControlEvent
      private void control_Colors_SelectedChanged(object sender, System.EventArgs e)
      {
         // Every picker change replaces the brush with a new solid one in the picked color.
         m_brushX = BrushX.CreateSolid( control_Colors.SelectedColor );
         OnChanged();
      }
      #region OnResize
      protected override void OnResize(EventArgs e)
      {
         // The picker keeps its fixed 264×198 size, whatever size this control is given.
         control_Colors.Size = new System.Drawing.Size( 264,198 );
         base.OnResize (e);
      }
      #endregion
      #endregion
      #endregion
   }
}
