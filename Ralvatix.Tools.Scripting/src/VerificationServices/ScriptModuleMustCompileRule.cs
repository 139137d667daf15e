/*
 * Checks that a script module compiles. Check(object, group) validates the target and goes through
 * the overloads to the four-argument Check, which first checks web service references and then
 * runs the module's script checker. Problems are not written into the group here. Web reference
 * errors go into the shared ScriptVerifyManager error table under the module id. ParseErrors later
 * reads whatever that table holds for module.Id and turns each entry into a Trouble. Every Check
 * overload returns at once when the verification manager has no scripts verifier or compilation is
 * off.
 */
namespace Ralvatix.Tools.Scripting.VerificationServices
{
	using System;
	using System.Text;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.Linq;
	using Ralvatix.Tools.Scripting;
	using Ralvatix.Tools.Scripting.Helpers;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.Scripting.Resources;
	using Ralvatix.Tools.VerificationServices;

	/// <summary>
	/// Provides a rule verification that script module is correct and could be launched.
	/// </summary>
	public class ScriptModuleMustCompileRule : Rule
	{
		/// <summary>
		/// Performs checking script module correctness.
		/// </summary>
		/// <param name="target">Exemplar of <see cref="ScriptModule"/> type.</param>
		/// <param name="group">Verification group.</param>
		protected override void Check(object target, TroubleGroup group)
		{
			// The compilation gate runs before the argument checks, so when compilation is off
			// even a null or wrongly typed target returns silently instead of throwing.
			if (VerificationManager.Instance.ScriptsVerificator == null || !VerificationManager.Instance.ScriptsVerificator.DoScriptsCompilation)
				return;

			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			ScriptModule module = target as ScriptModule;
			if (module == null)
				throw new ArgumentException(Strings.ArgumentInvalidType, "target");

			if (module.ArgumentEngine == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			if (module.Client == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			// Passes the module's own Id, which is the key that ParseErrors later uses to look up
			// errors.
			Check(module, module.Id, group);
		}
		/// <summary>
		/// Performs checking script module correctness.
		/// </summary>
		/// <param name="target">Exemplar of <see cref="ScriptModule"/> type.</param>
		/// <param name="extCode">External code.</param>
		/// <param name="group">Verification group.</param>
		protected void Check(ScriptModule target, Guid targetId, string extCode, TroubleGroup group)
		{
			// The gate is repeated here because this overload can be called directly by derived
			// rules.
			if (VerificationManager.Instance.ScriptsVerificator == null || !VerificationManager.Instance.ScriptsVerificator.DoScriptsCompilation)
				return;

			Constraints.CheckNotNull(target, "target");

			if (target.ArgumentEngine == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			if (target.Client == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			// Web reference errors are recorded in the table before validation starts, so they sit
			// beside whatever else is recorded for the same id.
			CheckWebReferences(target, targetId, group);

			// The using block disposes the checker even if Validate throws.
			using (IScriptChecker scriptChecker = target.CreateScriptChecker())
			{
				// Code passed in replaces the module's code only when it is non-empty; the
				// three-argument overload passes string.Empty, so the module's own code is
				// checked.
				if (!string.IsNullOrEmpty(extCode))
					scriptChecker.SetScriptCode(extCode);
				// Message boxes are turned off because this check runs as part of a verification
				// pass.
				scriptChecker.ShowErrorMessageBoxes = false;
				scriptChecker.Validate(targetId);
			}
		}

		/// <summary>
		/// Performs checking script module correctness.
		/// </summary>
		/// <param name="target">Exemplar of <see cref="ScriptModule"/> type.</param>
		/// <param name="group">Verification group.</param>
		protected void Check(ScriptModule target, Guid targetId, TroubleGroup group)
		{
			Check(target, targetId, string.Empty, group);
		}

		/// <summary>
		/// Filters the compile errors.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="group">Verification group.</param>
		public override void ParseErrors(object target, TroubleGroup group)
		{
			ScriptModule module = target as ScriptModule;
			if (module == null)
				throw new ArgumentException(Strings.ArgumentInvalidType, "target");

			if (module.ArgumentEngine == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			if (module.Client == null)
				throw new ArgumentException(Strings.ArgumentInvalidState, "target");

			// Null means nothing was recorded for this module id, so no Troubles are added.
			ErrorInfo[] errors = ScriptVerifyManager.Instance.GetErrorsByModuleId(module.Id);
			if (errors == null)
				return;

			var b = new StringBuilder();
			// The prefix comes from INamed.FullName when the client implements it, and is empty
			// otherwise.
			INamed named = module.Client as INamed;
			string path = string.Empty;
			if (named != null)
				path = named.FullName;
			if (!string.IsNullOrEmpty(path))
				b.Append(path);
			foreach (ErrorInfo error in errors)
			{
				// Appending the builder gives its text. For example, FullName "Form1" and
				// description "x" give the title "Form1: x", and with no name the title is ": x".
				string title = b + ": " + error.LDescription;
				group.Troubles.Add(new Trouble(Strings.CSExpErr, error.LDescription, title));
			}
		}

		private void CheckWebReferences(ScriptModule module, Guid moduleId, TroubleGroup group)
		{
			// Holds the user's web service references keyed by Guid; an empty set skips the owner
			// lookup entirely.
			IDictionary<Guid, string> _usedWebList = module.GetUserWebServiceReferences();
			if (_usedWebList.Count == 0)
				return;
			var webOwner = WebServiceScriptHelper.GetWebServicesOwner(module.Client);
			// With no owner of web services, there is nothing to compare against, so no errors are
			// recorded.
			if (webOwner == null)
				return;

			try
			{
				IDictionary<Guid, string> _allwebList = webOwner.GetWebServicesDescriptor();
				// Each used reference whose key is missing from the owner's descriptor produces
				// one error under moduleId.
				foreach (var ws in _usedWebList.Where(kv => !_allwebList.Keys.Contains(kv.Key)))
				{
					string templ = StringUtilities.FormatString(Strings.ErrorScriptLinkToWebServiceDetails, webOwner.WebOwnerName, ws.Value);
					string description = templ + Strings.ErrorScriptLinkToWebServiceDescription;
					// The error has zero positions and the number "0", since it does not come from
					// a compiler line.
					ScriptVerifyManager.Instance.AddErrorInTable(moduleId, new ErrorInfo(0, 0, 0, "0", description, string.Empty, false));
				}
			}
			catch (Exception ex)
			{
				// Failures while reading the descriptors are only traced, so the compile check in
				// Check continues.
				ScriptingLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
		}
	}
}
