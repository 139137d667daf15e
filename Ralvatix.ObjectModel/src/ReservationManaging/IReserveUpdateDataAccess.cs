/*
 * Declares per-object data access for reservation updates. It fetches tag attribute values and
 * item hash codes through out lists, checks capability and ownership, exposes an access name, and
 * sets a master value on a tag attribute.
 */
using System.Collections.Generic;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ReservationManaging
{
	public interface IReserveUpdateDataAccess
	{
        void GetNewData(string objectFullName, List<string> tagsName, out List<TagAttributeValues> attributeValues);

        void GetItemsHashCodes(out List<ObjectItemsHashCodes> listHashes);

	    bool IsSupportUpdateData();

	    bool CheckOwner(string ownerName);

	    string ObjectAccessName { get; }

	    void SetValueFromMaster(string tagName, string attributeName, AttributeValue value);
	}
}
