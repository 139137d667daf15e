using System.IO;
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    /// <summary>
    /// Re-saves a presentation when its stored data is larger than a fresh serialization allows, or
    /// when its scripts are not compiled.
    /// </summary>
    internal sealed class MnemoschemePresentationMustBeCorrectSizeRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            var mPresentation = (Mnemoschemes.MnemoSchemePresentation)target;
            var mnemoscheme = mPresentation.Mnemoscheme;
            var mStream = new MemoryStream();
            var serializer = new CustomSerializer();
            // The compiled state is read before serializing, so serialization cannot change what
            // is checked. A scheme that holds no script assembly has nothing to compile.
            bool isCompiled = mnemoscheme.ScriptAssembly?.IsCompiled ?? true;
            serializer.Serialize(mStream, mnemoscheme);
            byte[] result = mStream.ToArray();

            // The fresh length plus 20 bytes of allowance is the limit. For example, 980
            // serialized bytes against 1100 stored bytes gives 1000 < 1100, so it re-saves.
            int actualSize = result.Length + 20;
            var data = mPresentation.GetMnemoschemeRawData();
            if (actualSize < data.Length || !isCompiled)
            {
                // Marking the scheme dirty makes the save write it out again.
                mnemoscheme.MarkDirty();
                mPresentation.Save();
            }
        }
    }
}
