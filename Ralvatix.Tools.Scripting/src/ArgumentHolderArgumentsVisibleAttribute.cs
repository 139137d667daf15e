namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Attribute to mark a <see cref="IArgumentHolder"/> to show or hide
	/// its arguments. Can be used by container to decide when
	/// to display its <see cref="IArgumentHolder"/>s arguments or not.
	/// </summary>
	[System.Serializable]
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class ArgumentHolderArgumentsVisibleAttribute : System.Attribute
	{
		/// <summary>
		/// Creates an instance of the attribute
		/// </summary>
		/// <param name="isVisible">Indicates whether to show or hide the arguments</param>
		public ArgumentHolderArgumentsVisibleAttribute(bool isVisible)
		{
			// Fixed when the attribute is applied, because attribute arguments are compile-time
			// constants.
			m_isVisible = isVisible;
		}

		public bool IsVisible => m_isVisible;

        private readonly bool m_isVisible;
	}
}
