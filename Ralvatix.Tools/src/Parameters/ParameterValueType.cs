/*
 * Kinds of parameter value, numbered from 1, so the default zero matches no member.
 */
using System;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Parameters
{
	public enum ParameterValueType
	{
		[LDisplayName("ParameterValueTypeConst")]
		Const = 1,
		[LDisplayName("ParameterValueTypeBind")]
		Binded = 2,
		[LDisplayName("ParameterValueTypeNull")]
		Nullable = 3
	}
}
