/*
 * Verification rule that compiles the script an Algorithm generates and records each compiler
 * error as a Trouble in the given group. The check is skipped while
 * TroubleManager.DoScriptsCompilation is false; otherwise a null argument or a target that is not
 * an Algorithm throws. The checker comes from the client's script module, runs with message boxes
 * turned off, and is disposed when the check ends, including when it ends early.
 */
using System;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.Resources;

namespace Ralvatix.Tools.Scripting.VerificationServices
{
	class AlgorithmMustCompileRule: Rule
	{
		protected override void Check(object target, TroubleGroup group)
		{
            if (!TroubleManager.DoScriptsCompilation)
                return;

            Constraints.CheckNotNull(target,"target");
            Constraints.CheckNotNull(group, "group");

            Algorithm algo = target as Algorithm;
            if (algo == null)
                throw new System.ArgumentException(Strings.ArgumentInvalidType, "target");

            ScriptModule module = algo.Client.ScriptModule;
            using (IScriptChecker checker = module.CreateScriptChecker())
            {
                checker.SetScriptCode(algo.GenerateScript());
                checker.ShowErrorMessageBoxes = false;
                if (checker.Validate() == true)
                    return;

                ErrorInfo [] errors = checker.ScriptError.GetErrors();

                // The source label is the full path, the owner's display name and the default name
                // joined by dots; path "P", owner "O" and name "N" give "P.O.N", and an empty path
                // leaves "O.N".
                System.Text.StringBuilder nameBuilder = new System.Text.StringBuilder();
                string path = module.Client.GetPath(PathType.Full);
                if (!string.IsNullOrEmpty(path))
                {
                    nameBuilder.Append(path);
                    nameBuilder.Append('.');
                }
                nameBuilder.Append(algo.Owner.DisplayName);
                nameBuilder.Append('.');
                nameBuilder.Append(algo.DefaultName);

                for (int i = 0; i < errors.Length; ++i)
                {
                    // Each error gets its own Trouble whose source is the shared label followed by
                    // ": " and that error's description.
                    string source = string.Concat(nameBuilder, ": ", errors[i].LDescription);
                    group.Troubles.Add(new Trouble(Strings.CSExpErr, errors[i].LDescription, source));
                }
            }
		}
		
	}
}
