/*
 * Checks that every argument of a script module that has an object binder still resolves against
 * the module's client object. Check(object, group) validates the target and calls
 * Check(ScriptModule), then adds one Trouble to the group for each error info that call returns.
 * Check(ScriptModule) does nothing and returns null unless the verification manager has a scripts
 * verifier with compilation turned on. The two properties return the same resource strings that
 * are used as the Trouble title and description.
 */
namespace Ralvatix.Tools.Scripting.VerificationServices
{
	using System;
	using System.Text;
	using System.Collections.Generic;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.Scripting.Resources;
	using Ralvatix.Tools.Scripting.Arguments;
	using Ralvatix.Tools.VerificationServices;

	/// <summary>
	/// Provides a rule verification that script arguments are correct.
	/// </summary>
	public class ScriptModuleArgumentsValidRule : Rule
	{
		/// <summary>
		/// Performs checking arguments correctness.
		/// </summary>
		/// <param name="target">Exemplar of <see cref="ScriptModule"/> type.</param>
		/// <param name="group">Verification group.</param>
		protected override void Check(object target, TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			ScriptModule module = target as ScriptModule;
			if (module == null)
				throw new ArgumentException(Strings.ArgumentInvalidType, "target");

			if (module.ArgumentEngine == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			if (module.Client == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			// A null result covers both the case where compilation is turned off and the case
			// where every binding resolved.
			ArgumentBindingErrorInfo[] argsErrorInfo = Check(module);
			if (argsErrorInfo == null)
				return;

			foreach (ArgumentBindingErrorInfo errorinfo in argsErrorInfo)
				group.Troubles.Add(new Trouble(
					Strings.Trouble_ArgumentReference,
					Strings.Trouble_ArgumentReference_desc,
					errorinfo.Details));
		}
		/// <summary>
		/// Performs checking arguments correctness.
		/// </summary>
		/// <param name="target">Exemplar of <see cref="ScriptModule"/> type.</param>
		protected ArgumentBindingErrorInfo[] Check(ScriptModule target)
		{
			// This gate comes before the argument checks, so with compilation off no binding
			// problems are ever reported.
			if (VerificationManager.Instance.ScriptsVerificator == null || !VerificationManager.Instance.ScriptsVerificator.DoScriptsCompilation)
				return null;

			Constraints.CheckNotNull(target, "target");

			if (target.ArgumentEngine == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			if (target.Client == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			List<ArgumentBindingErrorInfo> errorsList = new List<ArgumentBindingErrorInfo>();
			foreach (Argument argument in target.ArgumentEngine.Arguments)
			{
				if (argument.ObjectBinder != null)
				{

					Ralvatix.Tools.Binding.Locator locator = argument.ObjectBinder.Locator;
					// An argument is reported when its locator either finds nothing from the
					// client or finds an object but reports it as invalid.
					if (locator.Find(target.Client) == null || !locator.CheckValid(target.Client))
					{
						StringBuilder builder = new StringBuilder();
						// The prefix is the client's full path followed by a dot, or nothing when
						// the path is empty. For example, path "Root.Item" and alias "X" give
						// "Root.Item.X: ", and an empty path gives "X: ".
						string path = target.Client.GetPath(PathType.Full);
						if (!string.IsNullOrEmpty(path))
						{
							builder.Append(path);
							builder.Append(".");
						}

						builder.AppendFormat("{0}: ", argument.NameAlias);
						// The hint path from the locator goes into the details text next to that
						// prefix, showing where the binding was expected to point.
						string hintPath = locator.GetHintPath(target.Client);
						string errorDetails = StringUtilities.Format(Strings.Trouble_ArgumentReference_details, builder.ToString(), hintPath);
						errorsList.Add(new ArgumentBindingErrorInfo(argument, errorDetails));
					}
				}
			}
			// An empty list is returned as null rather than as an empty array, which is why the
			// caller tests for null.
			if (errorsList.Count != 0)
				return errorsList.ToArray();

			return null;
		}

		protected string TroubleArgumentReference
		{
			get
			{
				return Strings.Trouble_ArgumentReference;
			}
		}

		protected string TroubleArgumentReferenceDesc
		{
			get
			{
				return Strings.Trouble_ArgumentReference_desc;
			}
		}
	}
}
