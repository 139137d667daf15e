namespace Ralvatix.ObjectModel.DataBase
{
	/// <summary>
	/// Indexes of the columns that every tag table reserves before the attribute columns:
	/// the record id (added by every table description) and the tag id.
	/// </summary>
	internal enum RuntimeReservedColumnIndexes
	{
		RecordId = 0,
		TagId = 1
	}
}
