using System.ComponentModel;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
	#region TrendTypeDescriptionProvider

	/// <summary>
	///   Trend Type Description Provider
	/// </summary>
	public sealed class TrendTypeDescriptionProvider : TypeDescriptionProvider
	{
		private readonly TypeDescriptionProvider _provider;

		/// <summary>
		///   Create a Trend Type Description Provider.
		/// </summary>
		public TrendTypeDescriptionProvider()

		{
			// The provider is taken when this provider is created, so it must be created before it
			// is registered for Trend, or it would wrap itself.
			_provider = TypeDescriptor.GetProvider(typeof(Trend));
		}

		/// <summary>
		///   Gets a type descriptor for the specified type and object.
		/// </summary>
		/// <param name="objectType">A <see cref="T:System.Type"></see> of object for which to retrieve a type descriptor.</param>
		/// <param name="instance">
		///   An instance of the type to retrieve a type descriptor for. This parameter can be null if no
		///   instance was passed to the <see cref="T:System.ComponentModel.TypeDescriptor"></see> .
		/// </param>
		/// <returns>
		///   An <see cref="T:System.ComponentModel.ICustomTypeDescriptor"></see> that can provide metadata
		///   for the type.
		/// </returns>
		public override ICustomTypeDescriptor GetTypeDescriptor(System.Type objectType, object instance)
		{
			// Anything other than a Trend instance, including a null instance, gets the default
			// descriptor.
			if (!(instance is Trend)) {
				return _provider.GetTypeDescriptor(objectType, instance);
			}

			// Wraps the descriptor of the captured provider so only the property list is filtered.
			return new TrendCustomTypeDescriptor((instance as Trend), _provider.GetTypeDescriptor(objectType, instance));
		}
	}

	#endregion
}
