/*
 * Contract for removing and compiling script modules, plus a compilation flag.
 */
namespace Ralvatix.Tools.VerificationServices
{
	public interface IScriptVerifyManager : IPropertiesContainer
	{
		void RemoveScriptModules();
		bool CompileScriptModules();

		bool DoScriptsCompilation {get;}
	}
}
