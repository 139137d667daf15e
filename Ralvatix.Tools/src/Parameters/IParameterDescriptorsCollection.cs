/*
 * Ordered, reorderable list of parameter descriptors that also implements INamedItemCollection,
 * adds an indexer keyed by Guid, and exposes a Changed event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools.Collections;

namespace Ralvatix.Tools.Parameters
{
	public interface IParameterDescriptorsCollection: IList<IParameterDescriptor>, ICollection<IParameterDescriptor>, IEnumerable<IParameterDescriptor>, System.Collections.IEnumerable, IReorderingCollection, INamedItemCollection
	{
		new IParameterDescriptor this[Guid id]
		{
			get;
		}

		event CollectionChangeEventHandler Changed;
	}
}
