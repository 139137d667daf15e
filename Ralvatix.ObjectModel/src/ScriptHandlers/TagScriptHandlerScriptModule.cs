/*
 * Script module for a tag script handler: it holds the handler's user code and produces the C#
 * source compiled for it. GenerateCode fills a class template read from an embedded resource with
 * the module name, the imports, the argument class body and the user code. Changes to UserCode
 * mark the module dirty, and the code is stored under the "UserCode" key when serialized.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace Ralvatix.ObjectModel.ScriptHandlers
{
    [Serializable]
    sealed class TagScriptHandlerScriptModule : ScriptModule
    {
        /// <summary>
        /// Shared, unfilled template; GenerateCode works on a clone so that parameters from one
        /// call never carry over into the next.
        /// </summary>
        private static readonly ScriptInResource s_classBodyCode = new ScriptInResource(typeof(TagScriptHandlerScriptModule).Assembly, 
            "Ralvatix.ObjectModel.Resources.Code.CSTagScriptHandlerScriptModuleClass.txt");

        /// <summary>
        /// Every new module references and imports the OPC client library, so its types are
        /// available to user code.
        /// </summary>
        public TagScriptHandlerScriptModule() : base(new TagScriptHandlerArgumentEngine())
        {
            SystemReferences.Add("Ralvatix.Clients.OPCClient");
            AddImport("Ralvatix.Clients.OPCClient");
        }

        private TagScriptHandlerScriptModule(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            m_userCode = info.GetString("UserCode");
        }

        public string UserCode
        {
            get { return m_userCode; }

            set
            {
                // An unchanged value returns early, even on a read-only client. Otherwise a null
                // value is rejected, and a read-only client makes the write fail before the code
                // or the dirty flag changes.
                if (string.Equals(m_userCode, value)) return;
                Constraints.CheckNotNull(value, "UserCode");
                if (Client != null)
                {
                    Constraints.CheckNotIsReadOnly(Client.IsReadOnly, "UserCode");
                }
                m_userCode = value;
                IsDirty = true;
            }
        }
        public override IScriptChecker CreateScriptChecker()
        {
            return new ScriptChecker(this);
        }

        public override string GenerateCode(ICollection<string> referenсedAssemblies)
        {
            ScriptInResource obj2 = (ScriptInResource)s_classBodyCode.Clone();
            obj2.AddParameter("{ModuleNamespace}",  Name);
            StringBuilder builder = new StringBuilder();
            string[] imports = GetImports();
            // The imports sit between two identical marker lines, each written as a tab-indented
            // using line; imports "System" and "Ralvatix.Clients.OPCClient" give two lines between
            // the markers.
            builder.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
            if (imports.Length != 0)
            {
                foreach (string str in imports)
                {
                    builder.AppendFormat("	using {0};", str);
                    builder.AppendLine();
                }
            }
            builder.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
            obj2.AddParameter("{Usings}", builder.ToString());
            obj2.AddParameter("{Arguments}", ArgumentEngine.GenerateClassBodyCode());
            StringBuilder builder2 = new StringBuilder();
            builder2.AppendLine("/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/");
            // Empty user code still yields a blank line between the two markers.
            if (UserCode.Length > 0)
            {
                builder2.Append(UserCode);
            }
            builder2.AppendLine();
            builder2.AppendLine("/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/");
            obj2.AddParameter("{ScriptUserCode}", builder2.ToString());
            return obj2.ToString();
        }

        /// <summary>
        /// Only non-empty user code counts as a script.
        /// </summary>
        public override bool HaveScripts()
        {
            if (String.IsNullOrEmpty(this.m_userCode)) return false;
            return true;
        }

        public override List<ScriptName> GetScriptsName()
        {
            List<ScriptName> scriptNames = new List<ScriptName>();

            ScriptName mainScriptName = new ScriptName();
            mainScriptName.FullName = NameUtilities.GetFullName(base.Client);
            // A new Guid is drawn on every call, so two calls return different ids for the same
            // single entry.
            mainScriptName.Id = Guid.NewGuid();
            mainScriptName.Client = base.Client;
            scriptNames.Add(mainScriptName);
           
            return scriptNames;
        }

        public override bool GetLibraryStatus()
        {
            // Always false for this module type.
            return false;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            Constraints.CheckNotNull(info, "info");
            info.AddValue(@"UserCode", m_userCode);
        }

        private string m_userCode = string.Empty;
    }
}
