/*
 * Builds or reconfigures CombinedConditionPropertyBinder instances for one fixed property name,
 * and accepts only CombinedConditionPropertyLocator locators. The wrapper class builds such a
 * builder from an existing binder and property name. Its Create method then initialises the
 * wrapper with the typed builder.
 */
using System;
using System.Globalization;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
	internal sealed class CombinedConditionPropertyBinderBuilder : CombinedConditionBinderBuilder
	{
		/// <summary>
		/// Copied into every binder this builder creates or sets up.
		/// </summary>
		readonly string m_property;

		public CombinedConditionPropertyBinderBuilder(string property)
			: this((ObjectBinder)null, property)
		{
		}
		public CombinedConditionPropertyBinderBuilder(ObjectBinder binder, string property)
			: base(binder)
		{
			Constraints.CheckNotNullOrEmpty("property", property);
			this.m_property = property;
		}

		/// <summary>
		/// Any other locator type is rejected with an ArgumentException that names the required
		/// type.
		/// </summary>
		protected override void CheckLocator(Locator locator)
		{
			if (!(locator is CombinedConditionPropertyLocator))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Strings.InvalidArgumentType, typeof(CombinedConditionPropertyLocator)), "locator");
			}
		}
		protected override ObjectBinder CreateInstance()
		{
			return new CombinedConditionPropertyBinder(this.Locator, this.ExchangeStrategy, m_property);
		}
		/// <summary>
		/// Base settings are applied first; then the builder's property replaces the binder's own,
		/// so an edited binder takes the builder's name.
		/// </summary>
		protected override void Setup(ObjectBinder binder)
		{
			base.Setup(binder);
			CombinedConditionPropertyBinder _binder = (CombinedConditionPropertyBinder)binder;
			_binder.m_property = m_property;
		}
	}

	internal sealed class CombinedConditionPropertyBinderBuilderCustomTypeDescriptorWrapper : CombinedConditionBinderBuilderCustomTypeDescriptorWrapper
	{
		/// <summary>
		/// Private, so instances come only through Create, which also runs Initialize.
		/// </summary>
		CombinedConditionPropertyBinderBuilderCustomTypeDescriptorWrapper(
			ObjectBinder binder
			, string property
			, object context
			, bool isReadOnly)
			: base(CreateBinderBuilder(binder, property), context, isReadOnly)
		{
		}

		public static CombinedConditionPropertyBinderBuilderCustomTypeDescriptorWrapper Create(
			CombinedConditionPropertyBinder binder
			, string property
			, object context
			, bool isReadOnly)
		{
			CombinedConditionPropertyBinderBuilderCustomTypeDescriptorWrapper wrapper = new CombinedConditionPropertyBinderBuilderCustomTypeDescriptorWrapper(
				binder
				, property
				, context
				, isReadOnly
				);

			// Initialize must follow construction. RawUnwrap casts the base Unwrap result back to
			// the typed builder.
			wrapper.Initialize(wrapper.RawUnwrap);

			return wrapper;
		}

		/// <summary>
		/// Static because it runs before the base constructor; it checks the property name before
		/// building the builder.
		/// </summary>
		static CombinedConditionPropertyBinderBuilder CreateBinderBuilder(ObjectBinder binder, string property)
		{
			Constraints.CheckNotNullOrEmpty("property", property);

			CombinedConditionPropertyBinderBuilder builder = new CombinedConditionPropertyBinderBuilder(binder, property);

			return builder;
		}

		CombinedConditionPropertyBinderBuilder RawUnwrap
		{
			get
			{
				return (CombinedConditionPropertyBinderBuilder)this.Unwrap;
			}
		}
	}
}
