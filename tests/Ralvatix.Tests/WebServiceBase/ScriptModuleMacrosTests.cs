using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.ObjectModel.WebServiceBase.Scripting;
using Xunit;

namespace Ralvatix.Tests.WebServiceBase
{
    /// <summary>
    /// A service's script module written by the binary formatter (as a project item's copy is made) stores its framework
    /// references as path macros; the live module compiles against the real paths again afterwards.
    /// </summary>
    public class ScriptModuleMacrosTests
    {
        [Fact]
        public void ReferencesAreRealPathsAgainAfterTheModuleIsWritten()
        {
            var module = new WebSvcScriptModule();
            string[] before = module.SystemReferences.Cast<string>().ToArray();
            new BinaryFormatter().Serialize(new MemoryStream(), module);

            Assert.Equal(before, module.SystemReferences.Cast<string>().ToArray());
        }
    }
}
