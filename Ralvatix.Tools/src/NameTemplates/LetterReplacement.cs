/*
 * A serializable name-template replacement that returns one letter per Generate call, cycling
 * through the range from StartLetter to EndLetter. Setting either bound upper-cases it, checks it
 * against the other bound and rebuilds the letter sequence through CharHelper. Generate reads the
 * letter at the counter and advances the counter. When the counter passes the end, Generate wraps
 * it to zero and sets Restart so callers can see a cycle completed. Equals and GetHashCode depend
 * only on the two bounds.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.NameTemplates
{
    [Serializable]
    public sealed class LetterReplacement : Replacement
    {
        private string _startLetter = "A";

        private string _endLetter = "Z";

        /// <summary>
        /// The position is not serialized, so a deserialized instance starts at its field default.
        /// </summary>
        [NonSerialized]
        private int _counter;

        public override bool Equals(object obj)
        {
             if (obj == null)
                return false;

            LetterReplacement op = obj as LetterReplacement;
            
            if (op == null)
                return false;

            if (op.StartLetter == StartLetter && op.EndLetter == EndLetter)
                return true;

            return false;
        }

        public override string ToString()
        {
            return string.Format(Resources.Strings.LetterReplacement, StartLetter, EndLetter);
        }

        public override int GetHashCode()
        {
            // Uses the same two bounds as Equals, so equal instances hash alike.
            return StartLetter.GetHashCode() ^ EndLetter.GetHashCode();
        }

        public override object Clone()
        {
            // A shallow copy, so the clone carries the current counter and built sequence along
            // with the bounds.
            return MemberwiseClone();
        }
      
        public override string Name
        {
            get { return Strings.LetterReplacementName; }
        }

        public override Control CreateControl()
        {
            return new LetterReplacementControl(this);
        }

        public override string Generate()
        {
            // Built lazily because the field defaults "A" and "Z" never pass through the setters.
            if(String.IsNullOrEmpty(Sequence))
                BuildSequence();

            string val = Sequence[_counter].ToString();

            IncrementCounter();
            // Trace for the range A to C: Sequence is "ABC", and the third call returns "C" and
            // moves the counter to 3. Since 3 >= 3, Restart becomes true and the counter returns
            // to 0. The next call returns "A" with Restart false again.
            Restart = false;

            if(_counter >= Sequence.Length)
            {
                Restart = true;
                ResetCounter();
            }

            CurrentValue = val;

            return val;
        }

        public override void Reset()
        {
            ResetCounter();
            Restart = false;
        }

        public override bool Restart
        {
            get; set;
        }

        [LDisplayName("LetterReplacement_StartLetter")]
        public string StartLetter
        {
            get { return _startLetter; }
            set
            {
                string val = (value != null) ? value.ToUpper() : "A";

                // Only first characters are compared. Equal bounds are rejected too, so a valid
                // range holds at least two letters.
                if (val[0] >= _endLetter[0])
                    throw new ArgumentException(Strings.StartLetterGreaterEndLetter);

                _startLetter = val;
                BuildSequence();
            }
        }
        
        [LDisplayName("LetterReplacement_EndLetter")]
        public string EndLetter
        {
            get { return _endLetter; }
            set
            {
                string val = (value != null) ? value.ToUpper() : "Z";

                // Mirrors the StartLetter check, using the same message.
                if (val[0] <= _startLetter[0])
                    throw new ArgumentException(Strings.StartLetterGreaterEndLetter);
                
                _endLetter = val;
                BuildSequence();
            }
        }

        private string Sequence { get; set; }

        private void BuildSequence()
        {
            // Only the first character of each bound is used.
            Sequence = CharHelper.GetSequence(_startLetter.ToCharArray()[0], _endLetter.ToCharArray()[0]);
        }

        private void ResetCounter()
        {
            _counter = 0;
        }

        private void IncrementCounter()
        {
            _counter++;
        }
    }
}
