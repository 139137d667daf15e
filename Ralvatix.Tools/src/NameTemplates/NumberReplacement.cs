/*
 * Produces a sequence of numbers as text for name templates, one per Generate call: each value is
 * StartNumber plus a private counter times Step, zero-padded to DigitCount digits when that is
 * positive. Once a value passes EndNumber - 1, the counter returns to zero and Restart is set for
 * that call, so the next call starts over; Reset returns the counter to zero and clears Restart
 * without generating a value. The property setters keep StartNumber between zero and EndNumber,
 * and have Constraints.CheckBounds check Step against 1 to int.MaxValue and DigitCount against 0
 * to 10.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.NameTemplates
{
    [Serializable]
    public sealed class NumberReplacement : Replacement
    {
        private int _startNumber;
        private int _endNumber = 1000;
        private int _step = 1;
        private int _digitCount;
        /// <summary>
        /// Left out of serialization, so a deserialized instance starts again at StartNumber.
        /// </summary>
        [NonSerialized]
        private int _counter;

        public override string Name => Strings.NumberReplacementName;

        public override Control CreateControl() => new NumberReplacementControl(this);

        public override string Generate()
        {
            var number = StartNumber + _counter * Step;

            IncrementCounter();
            Restart = false;

            // The value that passed the limit is still returned. With start 0, end 3 and step 1,
            // the calls give 0, 1, 2, 3, the last with Restart true, and then 0 again.
            if (number > EndNumber - 1)
            {
                Restart = true;
                ResetCounter();
            }

            CurrentValue = GetNumberToString(number);

            return CurrentValue;
        }

        private string GetNumberToString(int number)
        {
            if (_digitCount <= 0)
                return number.ToString();

            // The D format pads with leading zeros, so 7 with a digit count of 3 becomes "007"; a
            // number with more digits is not cut short.
            return number.ToString("D" + _digitCount);
        }

        public override void Reset()
        {
            ResetCounter();
            Restart = false;
        }

        public override bool Restart
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Format(Strings.NumberReplacement, StartNumber, EndNumber, Step, DigitCount);
        }

        private void ResetCounter()
        {
            _counter = 0;
        }

        private void IncrementCounter()
        {
            _counter++;
        }

        /// <summary>
        ///     Gets or sets the start number.
        /// </summary>
        /// <value>The start number.</value>
        [LDisplayName("NumberReplacement_StartNumber")]
        public int StartNumber
        {
            get => _startNumber;
            set
            {
                if (value < 0)
                    throw new ArgumentException(Strings.StartNumberMustGreaterNull);

                // Checked against the current end, so raising both limits past the old end
                // requires setting EndNumber first.
                if (value > _endNumber)
                    throw new ArgumentException(Strings.StartNumberGreaterEndNumber);

                _startNumber = value;
            }
        }

        /// <summary>
        ///     Gets or sets the end number.
        /// </summary>
        /// <value>The end number.</value>
        [LDisplayName("NumberReplacement_EndNumber")]
        public int EndNumber
        {
            get => _endNumber;
            set
            {
                if (value < _startNumber)
                    throw new ArgumentException(Strings.StartNumberGreaterEndNumber);

                _endNumber = value;
            }
        }

        /// <summary>
        ///     Gets or sets the step.
        /// </summary>
        /// <value>The step.</value>
        [LDisplayName("NumberReplacement_Step")]
        public int Step
        {
            get => _step;
            set
            {
                Constraints.CheckBounds(value, 1, int.MaxValue, nameof(value));
                _step = value;
            }
        }

        /// <summary>
        ///     Gets or sets the digit count.
        /// </summary>
        /// <value>The digit count.</value>
        [LDisplayName("NumberReplacement_DigitCount")]
        public int DigitCount
        {
            get => _digitCount;
            set
            {
                Constraints.CheckBounds(value, 0, 10, nameof(value));
                _digitCount = value;
            }
        }

        public override object Clone()
        {
            // A shallow copy is enough because every field declared here is a value type; the copy
            // also keeps the current counter and Restart state.
            var cloned = (NumberReplacement) MemberwiseClone();
            return cloned;
        }
    }
}
