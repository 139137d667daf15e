using Ralvatix.Tools.Resources;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.NameTemplates
{
    /// <summary>
    /// The basic class for realize the Name's replacement.
    /// </summary>
    [Serializable]
    public abstract class Replacement : ICloneable
    {
        /// <summary>
        /// Returns the name of this replacement.
        /// </summary>
        [LDisplayName("NumberReplacement_Name")]
        public abstract string Name { get; }

        /// <summary>
        /// Creates the control for this replacement class.
        /// </summary>
        public abstract Control CreateControl();

        /// <summary>
        /// Returns the generated value.
        /// </summary>
        public abstract string Generate();

        /// <summary>
        /// Resets the current replacement state.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Returns or sets if the replacement stops its work.
        /// </summary>
        [Browsable(false)]
        public abstract bool Restart { get; set; }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        [Browsable(false)]
        public string CurrentValue { get; set; }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public virtual object Clone()
        {
            // Shallow copy: reference members such as a derived class's list are shared between
            // the clone and the source, so editing one clone's list changes the other's.
            return MemberwiseClone();
        }
    }
}
