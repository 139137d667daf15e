/*
 * List of runtime parameters that also implements INamedItemCollection and adds an indexer keyed
 * by parameter Guid.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Collections;

namespace Ralvatix.Tools.Parameters
{
	public interface IRuntimeParametersCollection: IList<IRuntimeParameter>, ICollection<IRuntimeParameter>, IEnumerable<IRuntimeParameter>, System.Collections.IEnumerable, INamedItemCollection
	{
		new IRuntimeParameter this[Guid id]
		{
			get;
		}
	}
}
