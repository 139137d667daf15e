/*
 * Builder that accepts only NotificationLocator locators and creates a NotificationBinder from the
 * locator and exchange strategy held by the base builder; the parameterless constructor passes a
 * null binder to the base.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding
{
    public class NotificationBinderBuilder:ObjectBinderBuilder
    {
        public NotificationBinderBuilder():this(null)
        {
        }
        public NotificationBinderBuilder(ObjectBinder binder):base(binder)
        {
        }

        /// <summary>
        /// Rejects any other locator type with an ArgumentException that names the expected type,
        /// under the parameter name "locator".
        /// </summary>
        protected override void CheckLocator(Locator locator)
        {
            if (!(locator is NotificationLocator))
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Strings.InvalidArgumentType, typeof(NotificationLocator)), "locator");
            }
        }
        /// <summary>
        /// Uses the Locator and ExchangeStrategy values that the base builder has collected.
        /// </summary>
        protected override ObjectBinder CreateInstance()
        {
            return new NotificationBinder(Locator, ExchangeStrategy);
        }
    }
}
