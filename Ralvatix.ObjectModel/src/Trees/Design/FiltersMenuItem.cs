/*
 * Provides a drop-down of filter entries whose icons act as on/off toggles.
 * FiltersDropDownMenuItem makes FiltersMenuItem the default child type and opens a
 * FiltersPopupMenu. Each FiltersMenuItem wraps a FilterInfo, draws its icon with a blue frame when
 * the state is On, and flips the state when its icon is clicked. The popup passes each mouse-down
 * to every item; when one reports a toggle, it repaints and cancels the close that follows, so
 * several filters can be switched in one visit. Painting and hit testing both place the icon at
 * fixed offsets from the left edge and the top of the item's ButtonBounds.
 */
namespace Ralvatix.ObjectModel.Trees.Design
{
   using System;
   using System.Drawing;
   using System.Windows.Forms;
   using Ralvatix.Tools.ViewControllers;
   using Ralvatix.InterfaceProvider;
   using TD.SandBar;

   #region FiltersDropDownMenuItem

   internal class FiltersDropDownMenuItem : DropDownMenuItem
   {
      #region Private constancts
      #endregion

      #region Private fields
      #endregion
      //======================================================================
      #region Public/internal events
      #endregion
      //======================================================================
      #region Public/internal properties
      #endregion
      //======================================================================
      #region Public/internal methods
      #endregion
      //======================================================================
      #region Internal operators
      #endregion
      //======================================================================
      #region Protected properties

      protected override Type DefaultChildType
      {
         get
         {
            // New children default to FiltersMenuItem, the type the popup's loops cast every child
            // to.
            return typeof(FiltersMenuItem);
         }
      }

      #endregion
      //======================================================================
      #region Protected constructors
      #endregion
      //======================================================================
      #region Protected methods

      protected override PopupMenu CreatePopupMenu(IPopupMenuHost host)
      {
         // Supplies the popup that stays open after icon toggles.
         return new FiltersPopupMenu(this, host);
      }

      #endregion
      //======================================================================
      #region Private properties
      #endregion
      //======================================================================
      #region Private constructors
      #endregion
      //======================================================================
      #region Private methods
      #endregion
   }

   #endregion

   #region FiltersPopupMenu

   public class FiltersPopupMenu : PopupMenu
   {
      /// <summary>
      /// Set by a mouse-down that toggled a filter and cleared by the next OnClosing.
      /// </summary>
      private bool _keepOpen;

      #region Public constructors

      public FiltersPopupMenu(MenuItemBase menuItem, IPopupMenuHost host)
         : base(menuItem, host)
      {
         this.EnableToolTips();
      }

      #endregion
      //======================================================================
      #region Protected methods

      protected override void OnMouseDown(MouseEventArgs e)
      {
         base.OnMouseDown(e);
         // Cleared on every press, so a click outside any icon lets the menu close normally.
         _keepOpen = false;

         // Every child must be a FiltersMenuItem; any other item type makes the foreach cast throw
         // InvalidCastException. All items are tested, and the flag is set if any icon was hit.
         foreach (FiltersMenuItem item in this.MenuItem.Items)
         {
            if (item.MouseDown(e.Location))
            {
               _keepOpen = true;
               // Repaints so the blue frame shows the new state.
               this.Invalidate();
            }
         }
      }

      protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
      {
         base.OnClosing(e);

         // Cancels the close request that follows a toggle, so clicking an entry's icon toggles it
         // and leaves the menu open.
         if (_keepOpen)
         {
            // Reset so that only one close request is cancelled per toggle.
            _keepOpen = false;
            e.Cancel = true;
         }
      }

      protected override void PaintChildItems(PaintEventArgs e)
      {
         // The renderer draws the standard item first, then the item paints its icon and frame
         // over it.
         foreach (FiltersMenuItem item in this.MenuItem.Items)
         {
            ((IMenuRenderer)FiltersMenuItem.Render).DrawMenuItem(e.Graphics, item, this.Host, 40, DrawItemState.Default, false);
            item.Paint(e.Graphics);
         }
      }

      #endregion
   }
   #endregion


   #region FiltersMenuItem

   internal class FiltersMenuItem : MenuButtonItem
   {
      #region Private static fields
      #endregion

      #region Private fields

      /// <summary>
      /// Shared by all items and filled on first use of Render.
      /// </summary>
      private static IToolBarRenderer _render;

      private readonly FilterInfo _filter;

      #endregion
      //======================================================================
      #region Public/internal events
      #endregion
      //======================================================================
      #region Public/internal properties

      public override string Text
      {
         get
         {
            // Text and tooltip come from the wrapped filter, not from the menu item's own
            // properties.
            return _filter.Filter.Text;
         }
      }

      public override string ToolTipText
      {
         get
         {
            return _filter.Filter.ToolTipText;
         }
      }

      public static IToolBarRenderer Render
      {
         get
         {
            // Fetched from the shell's bar manager on first use and then cached; it is never
            // refreshed afterwards.
            if (_render == null)
            {
               _render = Shell.Instance.BarManager.ToolBarRender;
            }
            return _render;
         }
      }
      
      #endregion
      //======================================================================
      #region Public/internal methods

      public void Paint(Graphics g)
      {
         // The icon is drawn at x 5, 3 pixels below the row top. The frame below starts at x 3, 1
         // pixel below the top, two pixels outside the icon.
         g.DrawIcon(_filter.Filter.Icon, 5, this.ButtonBounds.Top + 3);

         if (_filter.State == FilterState.On)
         {
            using (Pen p = new Pen(Color.Blue))
            {
               // For a 16x16 icon, the frame spans x 3 to 22 and y top+1 to top+20.
               g.DrawRectangle(p, 3, this.ButtonBounds.Top + 1, _filter.Filter.Icon.Width + 3, _filter.Filter.Icon.Height + 3);
            }
         }
      }

      public bool MouseDown(Point p)
      {
         // Toggles only between On and None, so any other state, including Opened, becomes On.
         // Assigning through FilterInfo raises FilterStateChanged and reaches the filter only when
         // filtering is enabled.
         if (_iconHitTest(p))
         {
            if (_filter.State == FilterState.On)
            {
               _filter.State = FilterState.None;
            }
            else
            {
               _filter.State = FilterState.On;
            }
            // Returning true tells the popup to repaint and stay open.
            return true;
         }
         return false;
      }

      private bool _iconHitTest(Point point)
      {
         const int offsetLeft = 3;
         Rectangle rect = this.ButtonBounds;

         // The hit area is larger than the drawn frame. For a 16x16 icon it covers x 3 to 24 and y
         // top+1 to top+22. Only the row's Top is taken from ButtonBounds; x is fixed.
         rect = new Rectangle(offsetLeft, rect.Top + 1, _filter.Filter.Icon.Width + 6, _filter.Filter.Icon.Height + 6);

         return rect.Contains(point);
      }

      #endregion
      //======================================================================
      #region Internal operators
      #endregion
      //======================================================================
      #region Protected properties
      #endregion
      //======================================================================
      #region Protected constructors
      #endregion
      //======================================================================
      #region Protected methods
      #endregion
      //======================================================================
      #region Private properties
      #endregion
      //======================================================================
      #region Private constructors

      public FiltersMenuItem(FilterInfo filter)
      {
         _filter = filter;
      }
      #endregion
      //======================================================================
      #region Private methods
      #endregion
   }

   #endregion
}
