using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.UITypeEditors
{
	/// <summary>
	/// The <see cref="TypeDescriptionProvider"/> that is used to change UITypeEditors and attributes for <see cref="PenTrend"/> properties.
	/// </summary>
	public sealed class PenTrendTypeDescriptionProvider : TypeDescriptionProvider
    {
		readonly TypeDescriptionProvider _provider;

		/// <summary>
        /// Default constructor.
        /// </summary>
        public PenTrendTypeDescriptionProvider() : base(TypeDescriptor.GetProvider(typeof(PenTrend)))
        {
            // The provider already registered for PenTrend is captured before this one is added,
            // so the default descriptor can be wrapped.
            _provider = TypeDescriptor.GetProvider(typeof(PenTrend));
        }

		/// <see cref="TypeDescriptionProvider.GetTypeDescriptor"/>
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// Objects other than pens fall back to the base provider without filtering.
			if (!(instance is PenTrend))
				return base.GetTypeDescriptor(objectType, instance);

			var ctd = new PenTrendCustomTypeDescriptor(instance as PenTrend, _provider.GetTypeDescriptor(objectType, instance));
		    return ctd;
		}
	}
}
