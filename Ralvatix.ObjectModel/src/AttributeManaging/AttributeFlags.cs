namespace Ralvatix.ObjectModel.AttributeManaging
{
	/// <summary>
	/// Missing from the first commit: the attribute settings the emulator tag types give their
	/// attributes in place of a value size (<c>new AttributeDescriptor(name, userName, type,
	/// AttributeFlags.Logging, default, readOnly)</c>), the same 512 the other emulator tags pass.
	/// </summary>
	public static class AttributeFlags
	{
		/// <summary>
		/// The attribute's values are kept for history (logged).
		/// </summary>
		public const int Logging = 512;
	}
}
