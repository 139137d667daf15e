#pragma warning disable SA1300 // Element should begin with upper-case letter
namespace interop.adodb
{
	/// <summary>
	/// Data type of a field, parameter or property. adEmpty (no value) is what CreateParameter
	/// sends when Type is left out.
	/// </summary>
	public enum DataTypeEnum
	{
		adEmpty = 0,
	}

	/// <summary>
	/// Schema query that OpenSchema runs. Callers pass their own value; no member is named here.
	/// </summary>
	public enum SchemaEnum
	{
	}

	/// <summary>
	/// Access mode of a record or stream; adModeUnknown (0) leaves the mode to the provider.
	/// </summary>
	public enum ConnectModeEnum
	{
		adModeUnknown = 0,
	}

	/// <summary>
	/// Options of CopyRecord; -1 means none was chosen, like adMoveUnspecified for MoveRecord.
	/// </summary>
	public enum CopyRecordOptionsEnum
	{
		adCopyUnspecified = -1,
	}

	/// <summary>
	/// Which values Resync re-reads; adResyncAllValues (2) is the default of Fields.Resync.
	/// </summary>
	public enum ResyncEnum
	{
		adResyncAllValues = 2,
	}

	/// <summary>
	/// What SaveToFile does with the file; adSaveCreateNotExist (1) creates it only when it is
	/// missing.
	/// </summary>
	public enum SaveOptionsEnum
	{
		adSaveCreateNotExist = 1,
	}
}
