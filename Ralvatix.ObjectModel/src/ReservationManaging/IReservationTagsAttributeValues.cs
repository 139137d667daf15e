/*
 * Declares queries for the attribute values of a list of tag names under an object's full name. It
 * also declares two integer item hash codes, one of which is named as coming from the master.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReservationTagsAttributeValues
	{
        List<TagAttributeValues> QueryAttributeValues(string fullName, List<string> tagsName);
        List<TagAttributeValues> GetObjectTagsAttributeValues(string objectFullName, List<string> tagsName);

	    int GetItemsHashCodesFromMaster();
	    int GetItemsHashCode();
	}
}
