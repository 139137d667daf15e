/*
 * Verifies that the script module of a XAML presentation compiles and turns the errors stored for
 * that module into troubles. Check passes the module and its id to the base rule. ParseErrors
 * reads the errors for the module id from the script verify manager, so it reports whatever that
 * manager holds for the module.
 */
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.XamlPresentation.Resources;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.XamlPresentation.Verification
{
	/// <summary>
	/// Правило верификации компилируемости скриптов презентации Xaml.
	/// <br/>
	/// Rule to Verify that Script Module can be Compiled.
	/// </summary>
	public class XamlPresentationScriptMustCompileRule : ScriptModuleMustCompileRule
	{
		#region Methods

		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			XamlPresentation presentation = target as XamlPresentation;
			if (ReferenceEquals(presentation, null))
				return;

			ScriptModule module = presentation.XamlView.ScriptModule;
			Check(module, module.Id, group);
		}

		public override void ParseErrors(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			XamlPresentation presentation = target as XamlPresentation;
			if (ReferenceEquals(presentation, null))
				return;

			ScriptModule module = presentation.XamlView.ScriptModule;
			// Joins the project name, item name and presentation full name with dots, for example
			// Proj.Item.Pres. This location prefixes each error message in the trouble details.
			string path = Project.Instance.Name + "." + presentation.ProjectItem.Name + "." + presentation.FullName;
			ErrorInfo[] errors = ScriptVerifyManager.Instance.GetErrorsByModuleId(module.Id);
			// When no errors are stored for the module, no troubles are added.
			if (ReferenceEquals(errors, null))
				return;

			for (int i = 0; i < errors.Length; i++)
			{
				string details = path + ": " + errors[i].LDescription;
				group.Troubles.Add(new XamlPresentationScriptNoCompileTrouble(Strings.ScriptError,
					errors[i].LDescription, details, presentation));
			}
		}

		#endregion Methods
	}
}
