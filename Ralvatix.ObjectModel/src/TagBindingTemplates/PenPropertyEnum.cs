/*
 * Enumerates pen properties with localized names. Value is fixed at 0 and the rest count up in
 * declaration order, so Unit is 8, and reordering the members shifts their stored values.
 */
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.TagBindingTemplates
{
	public enum PenPropertyEnum
	{
		[LDisplayName("PenValue")]
		Value = 0,		

		[LDisplayName("StartScale")]
		StartScale,

		[LDisplayName("EndScale")]
		EndScale,

		[LDisplayName("LoLimit")]
		LoLimit,

		[LDisplayName("HiLimit")]
		HiLimit,

		[LDisplayName("LoLoLimit")]
		LoLoLimit,

		[LDisplayName("HiHiLimit")]
		HiHiLimit,

		[LDisplayName("PenUserName")]
		UserName,

		[LDisplayName("PenUnit")]
		Unit
	}

	

}
