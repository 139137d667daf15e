/*
 * Exposes property descriptors keyed by Guid. PropertyType defines only Boolean.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.VerificationServices
{
	public interface IPropertiesContainer
	{
		IEnumerable<KeyValuePair<Guid, PropertyDescriptor>> Properties {get;}
	}

	public enum PropertyType
	{
		Boolean = 0
	}
}
