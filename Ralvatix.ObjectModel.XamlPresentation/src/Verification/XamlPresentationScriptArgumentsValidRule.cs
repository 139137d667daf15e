/*
 * Verifies argument bindings in the script module of a XAML presentation. Each binding error
 * reported by the base rule becomes a trouble attached to that presentation.
 */
using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.XamlPresentation.Verification
{
	/// <summary>
	/// Правило верификации аргументов скриптов презентации Xaml.
	/// <br/>
	/// Rule to Verify Script Module Arguments.
	/// </summary>
	public class XamlPresentationScriptArgumentsValidRule : ScriptModuleArgumentsValidRule
	{
		#region Methods

		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			// Targets that are not a XamlPresentation are skipped silently, while a null target or
			// group is rejected by the checks above.
			XamlPresentation presentation = target as XamlPresentation;
			if (ReferenceEquals(presentation, null))
				return;

			ArgumentBindingErrorInfo[] errorInfos = Check(presentation.XamlView.ScriptModule);
			// A null result means there are no binding errors, so nothing is added.
			if (ReferenceEquals(errorInfos, null))
				return;

			foreach (ArgumentBindingErrorInfo errorInfo in errorInfos)
			{
				group.Troubles.Add(new XamlPresentationScriptArgumentNotValidTrouble(
					TroubleArgumentReference,
					TroubleArgumentReferenceDesc,
					errorInfo.Details,
					presentation,
					errorInfo.Argument));
			}
		}

		#endregion Methods
	}
}
