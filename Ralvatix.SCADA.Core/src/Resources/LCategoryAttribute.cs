/*
 * Turns a category key into LR resource text, so property grids group members under a localized
 * heading.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace Ralvatix.SCADA.Core.Resources
{
    /// <summary>
    /// Localized CategoryAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    sealed class LCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="category">Category name</param>
        public LCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this once, on the first read of Category; a null result makes it
        /// show the key itself.
        /// </summary>
        protected override String GetLocalizedString(string name)
        {
            string result = LR.GetString(name);
            return result;
        }
    }
}
