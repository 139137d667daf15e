/*
 * Internal helpers: three grammatical genders and a DataChanged notification contract.
 */
using System;
using Ralvatix.Tools.ScheduleManaging;

namespace Ralvatix.Tools.UIBlocks.ScheduleManaging
{
	internal enum GrammaticalGender
	{
		Male, 
		Female,
		Neutral
	}

	internal interface IDataChangedNotify
	{
		event EventHandler DataChanged;
	}
}
