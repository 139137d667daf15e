// Stand-in for KLLIBRARIANLib, the interop assembly of the Krugol function catalogue (a COM server
// that is not available here). Only the members Ralvatix.Tools.Scripting calls. The catalogue is read
// from the XML file named by the environment variable KRUGOL_CATALOGUE:
//   <catalogue><library name="..." implFile="..."><function number="1" name1="..." name2="..."
//     executeName="..." description="..." indefinite="0" system="0" required="1">
//     <arg name="..." type="5"/><ret name="..." type="5"/></function></library></catalogue>
// Without it, creating the librarian fails as an unregistered COM class does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace KLLIBRARIANLib
{
    public enum KlTargetOS : ushort { trgOsWin32 = 1 }

    public enum KlTargetProcessor : ushort { trgRtsAny = 0 }

    public enum KlFunctEnumFilter : uint { fefAll = 0, fefRequired = 1 }

    public struct KLTargetCode
    {
        public ushort m_os;
        public ushort m_rts;
        public uint m_ver;
    }

    public interface IKLFuncArg
    {
        string Name { get; }
        ushort Type { get; }
    }

    public interface IKLFuncRet
    {
        string Name { get; }
        ushort Type { get; }
    }

    public class KLFuncArg : IKLFuncArg
    {
        internal KLFuncArg(XElement e) { Name = (string)e.Attribute("name"); Type = (ushort)(int)e.Attribute("type"); }
        public string Name { get; private set; }
        public ushort Type { get; private set; }
    }

    public class KLFuncRet : IKLFuncRet
    {
        internal KLFuncRet(XElement e) { Name = (string)e.Attribute("name"); Type = (ushort)(int)e.Attribute("type"); }
        public string Name { get; private set; }
        public ushort Type { get; private set; }
    }

    /// <summary>
    /// COM-style enumerator: Next hands out up to one element and the count fetched.
    /// </summary>
    public class KLEnum<T> where T : class
    {
        private readonly IList<T> m_items;
        private int m_position;

        internal KLEnum(IList<T> items) { m_items = items; }

        public void Reset() { m_position = 0; }

        public void Next(uint celt, out T item, out uint fetched)
        {
            if (celt > 0 && m_position < m_items.Count)
            {
                item = m_items[m_position++];
                fetched = 1;
            }
            else
            {
                item = null;
                fetched = 0;
            }
        }
    }

    public interface IKLFuncArgEnum { void Reset(); void Next(uint celt, out KLFuncArg item, out uint fetched); }

    public interface IKLFuncRetEnum { void Reset(); void Next(uint celt, out KLFuncRet item, out uint fetched); }

    public interface IKLFunctionEnum { void Reset(); void Next(uint celt, out KLFunction item, out uint fetched); }

    internal sealed class ArgEnum : KLEnum<KLFuncArg>, IKLFuncArgEnum { public ArgEnum(IList<KLFuncArg> items) : base(items) { } }

    internal sealed class RetEnum : KLEnum<KLFuncRet>, IKLFuncRetEnum { public RetEnum(IList<KLFuncRet> items) : base(items) { } }

    internal sealed class FunctionEnum : KLEnum<KLFunction>, IKLFunctionEnum { public FunctionEnum(IList<KLFunction> items) : base(items) { } }

    public interface IKLFunction
    {
        uint Number { get; }
        string Name1 { get; }
        string Name2 { get; }
        string ExecuteName { get; }
        string Description { get; }
        int IsArgsCountIndefinite { get; }
        int IsSystem { get; }
        IKLFuncArgEnum GetArgEnum();
        IKLFuncRetEnum GetRetEnum();
    }

    public class KLFunction : IKLFunction
    {
        private readonly XElement m_element;

        internal KLFunction(XElement element) { m_element = element; }

        public uint Number { get { return (uint)m_element.Attribute("number"); } }
        public string Name1 { get { return (string)m_element.Attribute("name1"); } }
        public string Name2 { get { return (string)m_element.Attribute("name2") ?? string.Empty; } }
        public string ExecuteName { get { return (string)m_element.Attribute("executeName"); } }
        public string Description { get { return (string)m_element.Attribute("description") ?? string.Empty; } }
        public int IsArgsCountIndefinite { get { return (int?)m_element.Attribute("indefinite") ?? 0; } }
        public int IsSystem { get { return (int?)m_element.Attribute("system") ?? 0; } }
        internal bool IsRequired { get { return ((int?)m_element.Attribute("required") ?? 1) != 0; } }

        public IKLFuncArgEnum GetArgEnum() { return new ArgEnum(m_element.Elements("arg").Select(e => new KLFuncArg(e)).ToList()); }

        public IKLFuncRetEnum GetRetEnum() { return new RetEnum(m_element.Elements("ret").Select(e => new KLFuncRet(e)).ToList()); }
    }

    public interface IKLLibrary
    {
        string Name { get; }
        string get_ImplFile(KLTargetCode target);
        IKLFunctionEnum GetFunctionEnum(KLTargetCode target);
    }

    internal sealed class KLLibrary : IKLLibrary
    {
        private readonly XElement m_element;

        public KLLibrary(XElement element) { m_element = element; }

        public string Name { get { return (string)m_element.Attribute("name"); } }

        public string get_ImplFile(KLTargetCode target) { return (string)m_element.Attribute("implFile"); }

        public IKLFunctionEnum GetFunctionEnum(KLTargetCode target)
        {
            var functions = m_element.Elements("function").Select(e => new KLFunction(e));
            if (target.m_ver == (uint)KlFunctEnumFilter.fefRequired)
            {
                functions = functions.Where(f => f.IsRequired);
            }
            return new FunctionEnum(functions.ToList());
        }
    }

    /// <summary>
    /// The catalogue: its libraries.
    /// </summary>
    public class KLLibrarian
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public KLLibrarian()
        {
            string path = Environment.GetEnvironmentVariable("KRUGOL_CATALOGUE");
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                throw new COMException("Class not registered", REGDB_E_CLASSNOTREG);
            }
            Libraries = XDocument.Load(path).Root.Elements("library").Select(e => (IKLLibrary)new KLLibrary(e)).ToList();
        }

        public IList<IKLLibrary> Libraries { get; private set; }
    }
}
