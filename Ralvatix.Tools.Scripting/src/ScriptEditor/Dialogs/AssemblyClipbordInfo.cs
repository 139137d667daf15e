using System;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Dialogs
{
    /// <summary>
    /// An assembly reference put on the clipboard by the references form.
    /// </summary>
    [Serializable]
    public class AssemblyClipbordInfo
    {
        public AssemblyClipbordInfo(string path, string name)
        {
            Path = path;
            Name = name;
        }

        public string Path { get; private set; }

        public string Name { get; private set; }
    }
}
