/*
 * Declares an object search by a list of types, with a settable list of type info and a settable
 * start object.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.Trees.Design
{
	public interface IFindHelper
	{
		List<Object> FindObjects(IList<Type> types);

		List<FindTypeInfo> FindTypes { get; set; }

		Object StartObject { get; set; }
	}
}
