namespace Ralvatix.Tools.Scripting.VerificationServices
{
	using System;
	using System.Linq;

	/// <summary>
	/// Transformation helper class.
	/// </summary>
	public class VerifyTransrormationHelper
	{
		/// <summary>
		/// Trinsformation const string.
		/// </summary>
		public const string TransformationConst = "Transformation";

		private VerifyTransrormationHelper()
		{

		}
		/// <summary>
		/// Updates the arguments.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="state">if set to <c>true</c> [state].isStartScript = state</param>
		public static void UpdateArguments(ScriptModule module, bool state)
		{
			if (module == null)
				throw new ArgumentNullException("module");

			// ArgumentEngine itself must not be null here, as it is dereferenced without a check.
			if (module.ArgumentEngine.Arguments != null)
			{
				foreach (Ralvatix.Tools.Scripting.Arguments.Argument argument in module.ArgumentEngine.Arguments)
				{
					argument.IsStartScript = state;
				}
			}
		}
		/// <summary>
		/// Checks the arguments.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="nameInScript">The name.</param>
		/// <returns></returns>
		public static bool CheckArguments(ScriptModule module, string nameInScript)
		{
			if (module == null)
				throw new ArgumentNullException("module");

			bool found = false;
			if (!String.IsNullOrEmpty(nameInScript) && module.ArgumentEngine.Arguments != null)
			{
				// Names must match exactly under invariant culture, so case differences count; an
				// empty name never matches.
				if ((module.ArgumentEngine.Arguments.Any(argument => argument.NameForScript.Equals(nameInScript, StringComparison.InvariantCulture))))
					found = true;
			}

			return found;
		}
	}
}
