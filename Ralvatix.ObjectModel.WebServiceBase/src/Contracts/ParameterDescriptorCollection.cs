/*
 * Holds a web service's parameter descriptors and presents them grouped by direction. The
 * constructor sets the given owner on every item, and Dispose clears it before base disposal.
 * Because of the cast, each item must be a WebItemBase or an exception is thrown. Every read of a
 * view rebuilds it from a ToArray snapshot, so the result does not follow later changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.WebServiceBase.Contracts
{
	[TypeConverter(typeof (GenericListConverter))]
	public class ParameterDescriptorCollection :
		WebItemNativeCollection<IWebSvcParameterDescriptor, IWebSvcParameter, SingleThreadSynchronizer, IModelItemOwner>,
		IWebSvcParameterCollection
	{
		public ParameterDescriptorCollection(IModelItemOwner owner, IList<IWebSvcParameter> items)
			: base(owner, items)
		{
			ForEach(item => ((WebItemBase)item).Owner = owner);
		}

		public WebParameterReadonlyCollection Input
		{
			get
			{
				return new WebParameterReadonlyCollection(
					ToArray()
						.Where(
							item =>
							item.Direction == WebParameterDirection.In || item.Direction == WebParameterDirection.Ref)
						.ToList());
			}
		}

		public WebParameterReadonlyCollection Output
		{
			get
			{
				return new WebParameterReadonlyCollection(
					ToArray()
						.Where(
							item =>
							item.Direction == WebParameterDirection.Out ||
							item.Direction == WebParameterDirection.Ref)
						.ToList());
			}
		}

		public WebParameterReadonlyCollection WithoutReturn
		{
			get
			{
				// Keeps In, Out and Ref parameters and drops only the return value.
				return new WebParameterReadonlyCollection(
					ToArray().Where(item => item.Direction != WebParameterDirection.Return).ToList());
			}
		}

		public IWebSvcParameter Return
		{
			get { return Find(item => item.Direction == WebParameterDirection.Return); }
		}

		public override void Dispose()
		{
			ForEach(item => ((WebItemBase)item).Owner = null);
			base.Dispose();
		}
	}
}
