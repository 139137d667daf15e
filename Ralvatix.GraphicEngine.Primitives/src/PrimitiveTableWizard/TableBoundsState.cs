/*
 * Stores six read-only flags, TopEnable, LeftEnable, BottomEnable, RightEnable, HorzEnable and
 * VertEnable, which can only be set through a constructor.
 */
namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public class TableBoundsState
    {
        /// <summary>
        /// All six flags start false.
        /// </summary>
        public TableBoundsState() : this(false, false, false, false, false, false)
        {
        }

        /// <summary>
        /// Sets the four edge flags and leaves HorzEnable and VertEnable false.
        /// </summary>
        public TableBoundsState(bool topEnable, bool leftEnable, bool bottomEnable, bool rightEnable) :
            this(topEnable, leftEnable, bottomEnable, rightEnable, false, false)
        {
        }

        public TableBoundsState(bool topEnable, bool leftEnable, bool bottomEnable, bool rightEnable, bool horzEnable, bool vertEnable)
        {
            _topEnable = topEnable;
            _leftEnable = leftEnable;
            _bottomEnable = bottomEnable;
            _rightEnable = rightEnable;
            _horzEnable = horzEnable;
            _vertEnable = vertEnable;
        }
        
        public bool TopEnable
        {
            get
            {
                return _topEnable;
            }
        }
        public bool LeftEnable
        {
            get
            {
                return _leftEnable;
            }
        }
        public bool BottomEnable
        {
            get
            {
                return _bottomEnable;
            }
        }
        public bool RightEnable
        {
            get
            {
                return _rightEnable;
            }
        }
        public bool HorzEnable
        {
            get
            {
                return _horzEnable;
            }
        }
        public bool VertEnable
        {
            get
            {
                return _vertEnable;
            }
        }
        
        /// <summary>
        /// Assigned only in the six-argument constructor, which the other two chain to.
        /// </summary>
        private bool _topEnable;
        private bool _leftEnable;
        private bool _bottomEnable;
        private bool _rightEnable;
        private bool _horzEnable;
        private bool _vertEnable;
    }
}
