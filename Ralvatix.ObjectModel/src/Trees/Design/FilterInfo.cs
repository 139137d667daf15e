/*
 * Pairs a Filter with a requested state and a switch that decides whether that state reaches the
 * filter. While filtering is off, the filter is held at Opened and State changes are only
 * remembered. Turning filtering on pushes the remembered state onto the filter, and turning it off
 * resets the filter to Opened. Changes to State raise FilterStateChanged whether or not they reach
 * the filter.
 */
namespace Ralvatix.ObjectModel.Trees.Design
{
   using System;
   using Ralvatix.Tools.ViewControllers;

   internal class FilterInfo
   {
      #region Private constants
      #endregion

      #region Private fields

      private readonly Filter _filter;
      private bool _filteringEnabled;
      /// <summary>
      /// The requested state, kept even while the filter itself is held at Opened.
      /// </summary>
      private FilterState _state;

      #endregion
      //======================================================================
      #region Public/internal events

      /// <summary>
      /// Occurs when the filter state changes.
      /// </summary>
      public event EventHandler FilterStateChanged;

      #endregion
      //======================================================================
      #region Public/internal properties

      public Filter Filter
      {
         get
         {
            return _filter;
         }
      }

      public FilterState State
      {
         get
         {
            return _state;
         }
         set
         {
            // Assigning the current value is ignored, so no event fires.
            if (_state == value)
            {
               return;
            }

            _state = value;

            // For example, with filtering off and State set to On, _state becomes On, the filter
            // stays Opened, and the event still fires.
            if (FilteringEnabled)
            {
               _filter.State = _state;
            }
            OnFilterStateChanged();
         }
      }

      public bool FilteringEnabled
      {
         get
         {
            return _filteringEnabled;
         }
         set
         {
            // Only a real change touches the filter; this setter raises no event.
            if (_filteringEnabled == value)
            {
               return;
            }

            _filteringEnabled = value;

            if (_filteringEnabled)
            {
               _filter.State = _state;
            }
            else
            {
               _filter.State = FilterState.Opened;
            }
         }
      }

      #endregion
      //======================================================================
      #region Public/internal methods

      public FilterInfo(Filter filter)
      {
         _filter = filter;
         // Starts from the filter's own state. Filtering starts disabled, but the filter is left
         // as it is until FilteringEnabled is first set. A null filter throws
         // NullReferenceException here.
         _state = filter.State;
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

      /// <summary>
      /// Raises the <see cref="FilterStateChanged"/> event.
      /// </summary>
      private void OnFilterStateChanged()
      {
         if (FilterStateChanged != null)
         {
            FilterStateChanged(this, EventArgs.Empty);
         }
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
}
