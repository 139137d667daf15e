/*
 * Enumerates two path kinds, absolute and relative, each tagged with a localized display-name
 * resource key.
 */
using Ralvatix.Tools;
using Ralvatix.ObjectModel.ReBindingTemplates;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
	public enum PathTypeEx
	{
		[LDisplayName("PathTypeEx_Absolute")]
		Absolute = 0,

		[LDisplayName("PathTypeEx_Relative")]
		Relative = 1
	}
}
