using System.Resources;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.WebServices.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
#if DEBUG
#endif

namespace Ralvatix.ObjectModel.WebServices.VerificationServices
{
    /// <summary> 
    /// Содержит правило верификации скрипта Web-службы на  
    /// синтаксические ошибки.
    /// </summary>
    /// <overrides>
    /// <see cref="VerificationRule"/>.
    /// </overrides>
    public sealed class WebSvcScriptMustCompileRule : ScriptModuleMustCompileRule
    {
        /// <summary>
        /// Проверяет указанный <paramref name="target"/> на синтаксические ошибки, если объект класса <see cref="ServiceDescriptor"/>.
        /// </summary>
        /// <param name="target"><see cref="ServiceDescriptor"/>, данные которого проверяются на синтаксические ошибки.</param>
        /// <param name="group">
        /// <see cref="WebSvcManagerTroubleGroup"/>, к которой добавляется <see cref="Trouble"/>, если
        /// при проверке текста скрипта компилятором была обнаружена ошибка в проверяемом объекте.
        /// </param>
        /// <overrides>
        /// <see cref="VerificationRule"/>.
        /// </overrides>
        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            ServiceDescriptor descriptor = target as ServiceDescriptor;
            if (descriptor == null)
            {
                return;
            }

            ScriptModule module = descriptor.ScriptModule;

            base.Check(module, module.Id, group);
        }

        /// <summary>
        /// В случае некомпилируемого модуля, создает нужные <see cref="Trouble"/>.
        /// </summary>
        /// <param name="target"><see cref="ServiceDescriptor"/>, данные которого проверяются на синтаксические ошибки.</param>
        /// <param name="group">
        /// <see cref="WebSvcManagerTroubleGroup"/>, к которой добавляются свойства <see cref="Trouble"/>,
        /// созданные в результате проверки скрипта компилятором.
        /// </param>
        /// <overrides>
        /// <see cref="VerificationRule"/>.
        /// </overrides>
        public override void ParseErrors(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            ServiceDescriptor descriptor = target as ServiceDescriptor;
            if (descriptor == null)
            {
                return;
            }

            ScriptModule module = descriptor.ScriptModule;
            
			// Префикс для проблемы
			string troubleScriptPrefix = descriptor.FullName + "." + Strings.Script;

            // Добавление проблем
            ErrorInfo[] errorInfos = ScriptVerifyManager.Instance.GetErrorsByModuleId(module.Id);
            if (errorInfos == null)
            {
                return;
            }
            for(int i = 0; i < errorInfos.Length; i++)
			{
				string troubleDescription = troubleScriptPrefix + ": " + errorInfos[i].LDescription;
				
				group.Troubles.Add(new WebSvcScriptNoCompileTrouble(
									   Strings.ScriptErrorLocalCode,
									   errorInfos[i].LDescription,
										troubleDescription,
										descriptor));
			}
        }
    }
}
