/*
 * Hands out the strings of an editable list one per Generate call, in order, and sets Restart when
 * the list wraps around. The position lives in a non-serialized counter, so a deserialized copy
 * starts again at the first string, while equality and hashing depend only on the list contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ralvatix.Tools.NameTemplates
{
    [Serializable]
    public sealed class StringReplacement : Replacement
    {
        public StringReplacement()
        {
            Strings = new List<string>();
            Strings.Add("One");
            Strings.Add("Two");
            Strings.Add("Three");
        }

        [NonSerialized]
        private int _counter;

        public override string ToString()
        {
            // Only the first five strings at most are shown, joined with commas.
            return string.Format(Resources.Strings.StringsReplacement,
                    string.Join(", ", Strings.GetRange(0, Math.Min(5, Strings.Count)).ToArray()));
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }
            StringReplacement temp = obj as StringReplacement;
            if (null == temp)
            {
                return false;
            }
            // Lists are compared element by element, in order.
            if (temp.Strings.SequenceEqual(Strings))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            if (Strings.Count == 0)
            {
                return base.GetHashCode();
            }
            // Combining the element hashes with XOR ignores their order, so lists that are equal
            // element by element get the same hash.
            int result = Strings[0].GetHashCode();
            for (int i = 1; i < Strings.Count; i++)
            {
                result ^= Strings[i].GetHashCode();
            }
            return result;
        }

        public override string Name
        {
            get { return Resources.Strings.StringsReplacementName; }
        }

        public override Control CreateControl()
        {
            return new StringsReplacementControl(this);
        }

        public override string Generate()
        {
            if (Strings.Count < 1)
            {
                throw new ArgumentNullException("The array strings is empty!");
            }
            // With the default three strings, calls return One, Two and Three, and the third call
            // moves the counter to 3, sets Restart and resets the counter to 0, so the fourth call
            // returns One.
            string generated = Strings[_counter];
            IncrementCounter();
            Restart = false;
            if (_counter == Strings.Count)
            {
                Restart = true;
                ResetCounter();
            }
            CurrentValue = generated;
            return generated;
        }

        public override void Reset()
        {
            // Clears the position and the wrap flag so that the next Generate returns the first
            // string.
            ResetCounter();
            Restart = false;
        }

        public override bool Restart
        {
            get;
            set;
        }

        private void ResetCounter()
        {
            _counter = 0;
        }

        private void IncrementCounter()
        {
            _counter++;
        }

        public List<string> Strings { get; set; }
    }
}
