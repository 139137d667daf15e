/*
 * Holds display settings for an event list. For each severity it stores a text color, a background
 * color and a visibility flag. It also stores whether to show icons, whether to sort, the
 * ShowEventNumber flag and a count. Per-severity values live in three parallel four-slot arrays.
 * All access goes through GetIndex, so the getter and setter for one severity always use the same
 * slot.
 */
using System.Resources;
using System.Drawing;
using System.Drawing.Design;

namespace Ralvatix.TDS.Tools
{
    public class EventViewOptions
    {
        #region Fields

        bool[] _showEvent;
        Color[] _textColor;
        Color[] _backgroundColor;

        bool _showIcons = true;
        bool _sortEvent = true;
        bool _showOnlyEvent;
        int _eventShowCount;
        #endregion //Fields

        #region Property
        public bool ShowIcons
        {
            get
            {
                return _showIcons;
            }
            set
            {
                // No change notification is raised. The comparison only skips assigning an equal
                // value.
                if (_showIcons != value)
                {
                    _showIcons = value;
                }
            }
        }
        public bool SortEvent
        {
            get
            {
                return _sortEvent;
            }
            set
            {
                if (_sortEvent != value)
                {
                    _sortEvent = value;
                }
            }
        }

        /// <summary>
        /// Backed by _showOnlyEvent. This class only stores the flag and does not act on it.
        /// </summary>
        public bool ShowEventNumber
        {
            get
            {
                return _showOnlyEvent;
            }
            set
            {
                if (_showOnlyEvent != value)
                {
                    _showOnlyEvent = value;
                }
            }
        }

        public int ShowedEventNumber
        {
            get
            {
                return _eventShowCount;
            }
            set
            {
                // Any int is accepted, including zero or a negative count, because there is no
                // range check.
                if (value != _eventShowCount)
                {
                    _eventShowCount = value;
                }
            }
        }
        #endregion //Property

        #region Construction - Destraction
        /// <summary>
        /// Defaults: every severity visible, black text on white, count 100, icons and sorting on,
        /// ShowEventNumber off.
        /// </summary>
        public EventViewOptions()
        {
            _showEvent = new bool[4];
            _textColor = new Color[4];
            _backgroundColor = new Color[4];

            _eventShowCount = 100;
            // The bound 4 must match the array sizes and the number of GetIndex cases. A fifth
            // severity would need all three to grow together.
            for (int i = 0; i < 4; i++ )
            {
                _textColor[i] = Color.Black;
                _backgroundColor[i] = Color.White;
                _showEvent[i] = true;
            }
        }

        #endregion //Construction - Destraction
        #region Public Methods

        public Color GetTextColor(EventSerious eventSerious)
        {
            return _textColor[GetIndex(eventSerious)];
        }
        public Color GetBackgroundColor(EventSerious eventSerious)
        {
            return _backgroundColor[GetIndex(eventSerious)];
        }
        public bool IsShow(EventSerious eventSerious)
        {
            return _showEvent[GetIndex(eventSerious)];
        }

        #endregion //Public Methods
        #region Public Methods

        public void SetTextColor(EventSerious eventSerious, Color newColor)
        {
            _textColor[GetIndex(eventSerious)] = newColor;
        }
        public void SetBackgroundColor(EventSerious eventSerious, Color newColor)
        {
            _backgroundColor[GetIndex(eventSerious)] = newColor;
        }
        public void SetShowEvent(EventSerious eventSerious, bool isShow)
        {
            _showEvent[GetIndex(eventSerious)] = isShow;
        }

        #endregion //Public Methods

        #region Private Methods
        /// <summary>
        /// Informational maps to 0, Insignificant to 1, Serious to 2 and Fatal to 3. Any other
        /// value falls back to 0, so it reads and overwrites the Informational settings instead of
        /// throwing.
        /// </summary>
        private int GetIndex(EventSerious eventSerious)
        {

            int index = 0;
            switch (eventSerious)
            {
                case EventSerious.Informational:
                    index = 0;
                    break;
                case EventSerious.Insignificant:
                    index = 1;
                    break;
                case EventSerious.Serious:
                    index = 2;
                    break;
                case EventSerious.Fatal:
                    index = 3;
                    break;
            }
            return index;
        }

        #endregion //Private Methods
    }
}
