/*
 * Manages a script assembly built from script modules. It tracks assembly references and modules,
 * counting references per module Id, and generates one C# source file from all modules plus a
 * startup template. It compiles that file with csc.exe or mcs.exe run as a separate process
 * through a response file, maps the compiler diagnostics back onto modules in ScriptError, and
 * loads the resulting bytes and pdb into ScriptAssemblySharedData. Changes to references, modules
 * or the debug setting go through NeedCompile, which swaps in a fresh shared-data object and sets
 * the dirty flag unless the script is running. Compile runs the chain in a fixed order: it adds
 * web modules for the run, writes the source (which also fixes m_sourceFilePath), compiles, and
 * then takes the web modules out again. State is saved both through ISerializable with
 * OnDeserialization fix-ups and through a custom serializer whose write and read orders must
 * match.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting.DebugScript;
using Ralvatix.Tools.Scripting.Helpers;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Tools.Scripting
{
    /// <summary>
    /// Класс предназначен для компиляции и выполнения скрипта
    /// Скрипт хранится в ресурсе как простой класс
    /// </summary>
    [Serializable]
    public abstract class ScriptAssembly : MarshalByRefObject, ICloneable, IDirtyState, IDisposable, 
                                     ISerializable, ICustomSerializable, IDeserializationCallback
    {
        #region Private Constants, Fields
        /// <summary>
        /// Format version written by both serializers. A binary load with a lower or missing
        /// version, or a custom load with a lower one, is marked for recompilation; a custom load
        /// with a higher one throws.
        /// </summary>
        private const int Version = 5;
        /// <summary>
        /// Set only in the constructors. No public setter exists, so a loaded value stays for the
        /// object's lifetime.
        /// </summary>
        private readonly Languages m_language = Languages.CSharp;

        /// <summary>
        /// Holds the identity (Id, Name), the compiled flag and the loaded assembly. NeedCompile
        /// replaces it with a fresh instance, so every value read through it changes together when
        /// a recompile is requested.
        /// </summary>
        private ScriptAssemblySharedData m_sharedData;

        /// <summary>
        /// Reference names handed to the compiler. AddReference keeps the entries unique.
        /// </summary>
        private List<string> m_references = new List<string>();
        /// <summary>
        /// The same module Id can appear more than once here, because AddModule appends on every
        /// call while the count map below records how many times each Id was added.
        /// </summary>
        private List<ScriptModule> m_modules = new List<ScriptModule>();
        /// <summary>
        /// Maps a module Id to the number of times it was added through AddModule. Serialize writes
        /// only the keys, so after a custom load or a Clone every count is 0.
        /// </summary>
        private Dictionary<Guid, int> m_moduleIdToRefCountMap = new Dictionary<Guid, int>();
        /// <summary>
        /// Starts true, so a freshly constructed assembly is reported as needing to be saved.
        /// </summary>
        private bool m_isDirty = true;

        private bool m_isHasDebugInfo;

        /// <summary>
        /// Collects the diagnostics of the most recent Compile. It is cleared at the start of each
        /// compilation that gets past the early exits.
        /// </summary>
        private ScriptError m_scriptError;
        bool m_isRunning;

        /// <summary>
        /// Staging slot for the ArrayList form of the references read by the binary constructor.
        /// OnDeserialization converts it into m_references and then sets it to null.
        /// </summary>
        private ArrayList m_referencesForDeserialization;
        /// <summary>
        /// Staging slot for the Hashtable form of the module map. OnDeserialization copies it into
        /// m_moduleIdToRefCountMap, replacing whatever that map held.
        /// </summary>
        private Hashtable m_moduleIdToRefCountMapForDeserialization;

        /// <summary>
        /// Lazily built by SourceFilePath. GenerateSourceCode reads SourceFilePath before
        /// FromFileBatch is handed this field, so the field is filled by the time the compiler is
        /// started.
        /// </summary>
        [NonSerialized]
        private string m_sourceFilePath = string.Empty;
        /// <summary>
        /// Full text of the last generated source. Compile splits it into lines so it can map
        /// compiler error lines back to modules.
        /// </summary>
        private string m_lastGeneratedSourceCode;
            
        /// <summary>
        /// Set when an older format was loaded. It makes the IsDirty setter ignore exactly one
        /// attempt to clear the flag.
        /// </summary>
        private bool m_isVersionChanged = false;

        /// <summary>
        /// Embedded startup-code template shared by all instances. GenerateSourceCode fills its
        /// placeholders on a clone and puts the result at the top of the generated source.
        /// </summary>
        private static readonly ScriptInResource s_scriptAssemblyStartupCode =
            new ScriptInResource(typeof(ScriptAssembly).Assembly, "Ralvatix.Tools.Scripting.Resources.Code.CSScriptAssemblyStartupCode.txt");
        #endregion

        #region Protected Constructors
        /// <summary>
        /// Инициализирует новый экземпляр класса ScriptAssembly.
        /// </summary>
        protected ScriptAssembly()
        {
            // Default construction gives a new shared-data object, an empty reference list and no
            // modules. m_isDirty is already true from its initializer.
            m_scriptError = new ScriptError();
            m_sharedData = new ScriptAssemblySharedData();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса ScriptAssembly.
        /// </summary>
        /// <param name="info">Данные сериализации объекта.</param>
        /// <param name="context">Контекст сериализации экземпляра класса ScriptAssembly.</param>
        protected ScriptAssembly(SerializationInfo info, StreamingContext context)
        {
            // Binary-formatter constructor. Each optional key is checked first, so data written
            // under older key names still loads.
            Constraints.CheckNotNull(info, "info");

            m_language = (Languages) info.GetValue("Language", typeof (Languages));
            m_isHasDebugInfo = info.GetBoolean("HasDebugInformation");
            // Legacy key. The Hashtable is kept aside and merged in OnDeserialization, after the
            // formatter has finished filling the object graph.
            if (SerializationUtilities.IsValueExists("ModuleIds2", info))
            {
                m_moduleIdToRefCountMapForDeserialization = 
                    (Hashtable) info.GetValue("ModuleIds2", typeof (Hashtable));
            }
            // A Dictionary read here is not yet populated; its entries become available only after
            // its own OnDeserialization, which this class calls from OnDeserialization.
            if (SerializationUtilities.IsValueExists("ModuleIdToRefCountMap", info))
            {
                m_moduleIdToRefCountMap =
                    (Dictionary<Guid, int>) info.GetValue("ModuleIdToRefCountMap", typeof (Dictionary<Guid, int>));
            }
            // Legacy ArrayList form of the references, converted later in OnDeserialization.
            if (SerializationUtilities.IsValueExists("References", info))
            {
                m_referencesForDeserialization =
                    (ArrayList) info.GetValue("References", typeof (ArrayList));
            }
            if (SerializationUtilities.IsValueExists("ReferencesList", info))
            {
                m_references = (List<string>) info.GetValue("ReferencesList", typeof(List<string>)); 
            }
            // Saves without SharedData get a fresh instance, so Id, Name and the compiled state
            // then come from that new object.
            if (SerializationUtilities.IsValueExists("SharedData", info))
            {
                m_sharedData = (ScriptAssemblySharedData)info.GetValue("SharedData", typeof(ScriptAssemblySharedData));
            }
            else
            {
                m_sharedData = new ScriptAssemblySharedData();
            }
            // -1 marks a save with no Version entry. Such a save compares below Version and is
            // treated as old.
            int version = -1;
            if (SerializationUtilities.IsValueExists("Version", info))
            {
                version = info.GetInt32("Version");
            }
            //Для сборок, сгенерированных до 5ой версии, нужно делать Dirty
            if (version < Version)
            {
                // NeedCompile replaces the SharedData read above with a fresh instance, so
                // compiled data from an older save is not reused.
                m_isVersionChanged = true;
                NeedCompile();
            }
            // Diagnostics are not persisted; each loaded instance starts with an empty error
            // container.
            m_scriptError = new ScriptError();
        }

        protected ScriptAssembly(ICustomDeserializer deserializer)
        {
            // Custom-deserializer constructor. It reads fields in exactly the order Serialize
            // writes them: version, language, debug flag, module ids, references, four strings,
            // then shared data.
            Constraints.CheckNotNull(deserializer, "deserializer");
            int version = deserializer.ReadInt32();
            if (version <= Version)
            {
                // Version 5 and any lower version are read with the same layout; only the dirty
                // handling below differs.
                m_language = (Languages)deserializer.ReadInt32();
                m_isHasDebugInfo = deserializer.ReadBoolean();
                int lenght = deserializer.ReadInt32();
                m_moduleIdToRefCountMap = new Dictionary<Guid, int>(lenght);
                for (int i = 0; i < lenght; i++)
                {
                    // Only Ids are stored, so each count restarts at 0. A later RemoveModule for
                    // such an Id takes the count to -1, removes the entry and requests
                    // recompilation.
                    m_moduleIdToRefCountMap.Add(CustomSerializerHelper.ReadGuid(deserializer), 0);
                }
                lenght = deserializer.ReadInt32();
                m_references.Clear();
                for (int i = 0; i < lenght; i++)
                {
                    m_references.Add(deserializer.ReadString());
                }
                // Four string slots are read and discarded to stay aligned with the four empty
                // strings Serialize writes.
                deserializer.ReadString();
                deserializer.ReadString();
                deserializer.ReadString();
                deserializer.ReadString();
                // Must come last, since Serialize writes the shared data after the string slots.
                m_sharedData = (ScriptAssemblySharedData)ScriptAssemblySharedData.Load(deserializer);
                //Для сборок, сгенерированных до 5ой версии, нужно делать Dirty
                if (version < Version)
                {
                    m_isVersionChanged = true;
                    NeedCompile();
                }
            }
            else
            {
                // A stream written by a higher format version cannot be read, and construction
                // fails.
                throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
            }
            m_scriptError = new ScriptError();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Идентификатор сборки.
        /// </summary>
        public Guid Id
        {
            // Comes from the shared data, so NeedCompile's replacement of that object also changes
            // what Id and Name return.
            get{return m_sharedData.Id;}
        }

        /// <summary>
        /// Имя сборки.
        /// </summary>
        public string Name
        {
            get{return m_sharedData.Name;}
        }

        /// <summary>
        /// Возвращает язык, на котором написан скрипт.
        /// </summary>
        public Languages Language 
        {
            get { return m_language; }
        }

        /// <summary>
        /// Возвращает или устанавливает признак, 
        /// отражающий,содержит ли откомпилированная сборка отладочную информацию.
        /// </summary>
        public bool HasDebugInformation
        {
            get
            {
                return true;
            }
            // Changing the flag through this setter always requests recompilation. The getter does
            // not read the stored value back.
            set
            {
                m_isHasDebugInfo = value;
                NeedCompile();
            }
        }

        /// <summary>
        /// Возвращает контейнер для ошибки компиляции.
        /// </summary>
        public ScriptError ScriptError
        {
            get { return m_scriptError; }
        }

        /// <summary>
        /// Возвращает признак, отражающий, была ли сборка откомпилирована.
        /// </summary>
        public bool IsCompiled
        {
            // Depends on the shared data. After NeedCompile it reflects the fresh instance rather
            // than the earlier compiled one.
            get { return m_sharedData.Compiled; }
        }

        /// <summary>
        /// Возвращает признак, отражающий, работает ли сборка.
        /// </summary>
        public bool IsRunning
        {
            get { return m_isRunning; }
            protected set
            {
                // Only subclasses change this. While it is true, NeedCompile and Compile return
                // without doing anything.
                m_isRunning = value;
            }
        }

        /// <summary>
        /// Сгенерированный код скрипта, в том числе из презентаций
        /// При окончательной компиляции отпарвляется в File<Guid>.txt
        /// </summary>
        public string LastGeneratedSourceCode
        {
            get { return m_lastGeneratedSourceCode; }
            protected set 
            { 
                m_lastGeneratedSourceCode = value; 
            }
        }

        /// <summary>
        /// Возвращает полное имя откомпилированной сборки.
        /// </summary>
        public string CompiledFullName
        {
            get
            {
                // Returns an empty string instead of touching Assembly when nothing is compiled.
                if (!IsCompiled)
                {
                    return string.Empty;
                }
                return Assembly.FullName;
            }
        }

        /// <summary>
        /// Возвращает короткое имя типа загрузчика скрипта.
        /// </summary>
        protected abstract string ScriptLoaderTypeShortName
        {
            get;
        }

        /// <summary>
        /// Возвращает откомпилированную сборку.
        /// </summary>
        protected Assembly Assembly
        {
            get { return m_sharedData.Assembly; }
        }

        /// <summary>
        /// Возвращает данные сборки.
        /// </summary>
        protected ScriptAssemblySharedData SharedData
        {
            get { return m_sharedData; }
        }

        /// <summary>
        /// Возвращает список модулей сборки.
        /// </summary>
        protected IList<ScriptModule> ModuleList
        {
            get { return m_modules; }
        }

        /// <summary>
        /// Содержит пары Guid модуля - количество ссылок на этот модуль.
        /// </summary>
        protected IDictionary<Guid, int> ModuleIdToRefCountMap
        {
            get { return m_moduleIdToRefCountMap; }
        }

        /// <summary>
        /// Путь до файла с текстом скрипта, в том числе из презентаций.
        /// </summary>
        protected string SourceFilePath
        {
            get
            {
                // The path is built once and cached. For example, Id
                // 0f8fad5b-d9cb-469f-a165-70867728950e gives
                // "source0f8fad5bd9cb469fa16570867728950e.txt" under the host's LocalSettingsPath.
                if (m_sourceFilePath.Length == 0)
                {
                    string fileName = "source" + Id.ToString().Replace("-", string.Empty) + ".txt";
                    m_sourceFilePath = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, fileName);
                }
                return m_sourceFilePath;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Возвращает пссылки сборки.
        /// </summary>
        /// <returns>Массив ссылок.</returns>
        public string [] GetReferences()
        {
            // Returns a copy, so callers cannot change the internal list through the array.
            return m_references.ToArray();
        }

        /// <summary>
        /// Возвращает модули сборки.
        /// </summary>
        /// <returns>Массив модулей.</returns>
        public ScriptModule [] GetModules()
        {
            // Returns a copy of the module list, duplicates of the same Id included.
            return m_modules.ToArray();
        }

        /// <summary>
        /// Возвращает бинарное представление откомпилированной сборки.
        /// </summary>
        /// <returns>Массив байт, содержащий откомпилированную сборку.</returns>
        protected byte [] GetAssemblyData()
        {
            return m_sharedData.GetAssemblyData();
        }

        /// <summary>
        /// Запускает скрипт на выполнение.
        /// </summary>
        /// <returns>Истина, если скрипт был запущен успешно.</returns>
        public virtual bool Run()
        {
            // The base implementation only sets the running flag. While it is set, NeedCompile and
            // Compile do nothing.
            m_isRunning = true;   
            return true;
        }

        /// <summary>
        /// Останавливает скрипт.
        /// </summary>
        public virtual void Stop()
        {
            // Clearing the flag lets later NeedCompile and Compile calls take effect again.
            m_isRunning = false;    
        }


        /// <summary>
        /// Добавляет новую ссылку на сборку.
        /// </summary>
        /// <param name="reference">Новая ссылка.</param>
        public virtual void AddReference(string reference)
        {
            // Null or empty names are rejected. An exact duplicate is ignored without requesting
            // recompilation, so repeated calls from Compile cost nothing after the first one.
            Constraints.CheckNotNullOrEmpty(reference, "reference");
            if (! m_references.Contains(reference))
            {
                m_references.Add(reference);
                NeedCompile();                
            }
        }

        /// <summary>
        /// Удаляет ссылку на сборку.
        /// </summary>
        /// <param name="reference">Ссылка.</param>
        public void RemoveReference(string reference)
        {
            // Absent names are a no-op. Only a real removal requests recompilation.
            if (! m_references.Contains(reference))
            {
                return;
            }
            m_references.Remove(reference);
            NeedCompile();
        }

        /// <summary>
        /// Проверяет, содержит ли сборка заданную ссылку.
        /// </summary>
        /// <param name="reference">Ссылка.</param>
        /// <returns>Истина если сборка содержит заданную ссылку.</returns>
        public bool ContainsReference(string reference)
        {
            return m_references.Contains(reference);
        }

        /// <summary>
        /// Добавляет в сборку модуль (используется на время компиляции). 
        /// </summary>
        /// <param name="scriptModule">Модуль.</param>
        protected void AddWebModule(ScriptModule scriptModule)
        {
            // Used only for the length of one Compile run. It does not touch the reference-count
            // map or the dirty state, so SyncModules and serialization never see these modules.
            Constraints.CheckNotNull(scriptModule, "scriptModule");
            ModuleList.Add(scriptModule);
            scriptModule.ScriptAssembly = this;
        }

        /// <summary>
        /// Удаляет модуль, добавленный для компиляции.
        /// </summary>
        /// <param name="scriptModule"></param>
        protected void RemoveWebModule(ScriptModule scriptModule)
        {
            // Detaches the module before dropping it, the reverse of AddWebModule.
            Constraints.CheckNotNull(scriptModule, "scriptModule");
            scriptModule.ScriptAssembly = null;
            ModuleList.Remove(scriptModule);
        }

        /// <summary>
        /// Добавляет модуль в сборку.
        /// </summary>
        /// <param name="scriptModule">Модуль.</param>
        public virtual void AddModule(ScriptModule scriptModule)
        {
            // The module is appended to the list every time. The count map decides whether this is
            // a new Id.
            Constraints.CheckNotNull(scriptModule, "scriptModule");
            ModuleList.Add(scriptModule);

            // For a repeat Id, the count goes up (for example from 1 to 2) and the method returns
            // early. The source is generated once per Id, so no recompilation is requested.
            if (m_moduleIdToRefCountMap.ContainsKey(scriptModule.Id))
            {
                int count = m_moduleIdToRefCountMap[scriptModule.Id];
                count++;
                m_moduleIdToRefCountMap[scriptModule.Id] = count;
                scriptModule.ScriptAssembly = this;
                return;
            }
            else
            {
                scriptModule.ScriptAssembly = this;
                // A first-time Id starts at count 1 and falls through to NeedCompile.
                m_moduleIdToRefCountMap.Add(scriptModule.Id, 1);
                scriptModule.ScriptAssembly = this;
            }
            NeedCompile();
        }

        /// <summary>
        /// Удаляет модуль из сборки.
        /// </summary>
        /// <param name="scriptModule">Модуль.</param>
        public virtual void RemoveModule(ScriptModule scriptModule)
        {
            // Modules whose Id is not in the count map are left untouched, even if they are in the
            // list.
            Constraints.CheckNotNull(scriptModule, "scriptModule");
            if (m_moduleIdToRefCountMap.ContainsKey(scriptModule.Id))
            {
                int count = m_moduleIdToRefCountMap[scriptModule.Id];
                count--;

                // The entry is dropped and recompilation is requested only when the last reference
                // goes. For example, a count of 2 becomes 1 and stays in the map without a
                // recompile.
                if (count <= 0)
                {
                    m_moduleIdToRefCountMap.Remove(scriptModule.Id);
                    NeedCompile();
                }
                else
                {
                    m_moduleIdToRefCountMap[scriptModule.Id] = count;
                }

                scriptModule.ScriptAssembly = null;
                ModuleList.Remove(scriptModule);
            }
        }

        /// <summary>
        /// Удаляет все модули из сборки.
        /// </summary>
        public void RemoveModules()
        {
            // Clears the count map and detaches and removes every module. It sets the dirty flag
            // directly instead of calling NeedCompile, so the current shared data and compiled
            // state are kept.
            m_moduleIdToRefCountMap.Clear();
            foreach (ScriptModule obj in GetModules())
            {
                obj.ScriptAssembly = null;
            }
            ModuleList.Clear();
            m_isDirty = true;
        }

        /// <summary>
        /// Компилирует сборку.
        /// Вызывает метод Compile с параметрами по умолчанию.
        /// </summary>
        /// <returns>Истина, если компиляция была выполнена успешно.</returns>
        public bool Compile()
        {
            // Defaults: show message boxes, and treat the call as a real compile so the assembly
            // gets loaded.
            return Compile(true, false);
        }

        /// <summary>
        /// Компилирует сборку.
        /// </summary>
        /// <param name="showErrorMessageBoxes">Показывать ошибки.</param>
        /// <param name="isChecking">Если истина, данный вызов компиляции является промежуточным 
        /// (для проверки сборки на возможность компиляции).</param>
        /// <returns>Истина, если компиляция была выполнена успешно.</returns>
        public virtual bool Compile(bool showErrorMessageBoxes, bool isChecking)
        {
            // Temporary files are deleted unless the scripting trace switch passes
            // Information-level events, in which case they are kept.
            bool deleteTempFilesAtCompile = !ScriptingLog.Trace.Switch.ShouldTrace(TraceEventType.Information);

            return Compile(showErrorMessageBoxes, isChecking, deleteTempFilesAtCompile, null);
        }

        /// <summary>
        /// Уделяет временные файлы.
        /// </summary>
        /// <param name="id">Идентификатор сборки.</param>
        private static void DeleteTempFiles(Guid id)
        {
            // Removes the generated source file and the modules XML named after the assembly Id.
            // Missing files are skipped.
            string pathName = id.ToString().Replace("-", string.Empty);
            string s = Log.LogFileFolder;
            // Keeps the text up to and including the last backslash. For example, "C:\Data\Logs"
            // becomes "C:\Data\". With no backslash this yields an empty prefix and a relative
            // file name.
            s = s.Substring(0, s.LastIndexOf('\\') + 1);
            string fileName = s + "source" + pathName + ".txt";
            if (File.Exists(fileName)) File.Delete(fileName);

            // Path.GetTempPath ends with a separator, so plain concatenation forms a valid path.
            fileName = Path.GetTempPath() + "modules" + pathName + ".xml";
            if (File.Exists(fileName)) File.Delete(fileName);
        }

        /// <summary>
        /// Параметры командной строки.
        /// </summary>
        /// <param name="options">Параметры.</param>
        /// <returns>Строка параметров.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static string CmdArgsFromParameters(CompilerParameters options)
        { 
            // Builds the compiler switches in a fixed order. For a library with one reference
            // System.dll, output x.tmp, debug info and warning level 2, this gives: /t:library
            // /utf8output /R:"System.dll" /out:"x.tmp" /D:DEBUG /debug+ /optimize- /w:2, followed
            // by CompilerOptions.
            StringBuilder args = new StringBuilder(128);
            if (options.GenerateExecutable)
            {
                args.Append("/t:exe ");
                if (!string.IsNullOrEmpty(options.MainClass))
                {
                    args.Append("/main:");
                    args.Append(options.MainClass);
                    args.Append(" ");
                }
            }
            else
            {
                args.Append("/t:library ");
            }

            // Makes the compiler write its output as UTF-8, which matches the UTF-8 decoding set
            // on the redirected streams in FromFileBatch.
            args.Append("/utf8output ");

            // Each reference is quoted so paths with spaces pass as one argument.
            foreach (string import in options.ReferencedAssemblies)
            {
                args.Append("/R:");
                args.Append("\"");
                args.Append(import);
                args.Append("\"");
                args.Append(" ");
            }

            args.Append("/out:");
            args.Append("\"");
            args.Append(options.OutputAssembly);
            args.Append("\"");
            args.Append(" ");

            // Debug builds also define DEBUG and turn optimisation off. Release builds do the
            // reverse.
            if (options.IncludeDebugInformation)
            {
                args.Append("/D:DEBUG ");
                args.Append("/debug+ ");
                args.Append("/optimize- ");
            }
            else
            {
                args.Append("/debug- ");
                args.Append("/optimize+ ");
            }

            if (options.Win32Resource != null)
            {
                args.Append("/win32res:\"" + options.Win32Resource + "\" ");
            }

            foreach (string res in options.EmbeddedResources)
            {
                args.Append("/res:\"");
                args.Append(res);
                args.Append("\" ");
            }

            foreach (string res in options.LinkedResources)
            {
                args.Append("/linkres:\"");
                args.Append(res);
                args.Append("\" ");
            }

            if (options.TreatWarningsAsErrors)
            {
                args.Append("/warnaserror ");
            }

            // A negative level omits the switch and leaves the compiler default.
            if (options.WarningLevel >= 0)
                args.Append("/w:" + options.WarningLevel + " ");

            // Raw options such as the /define:TRACE and /lib list set by Compile go last,
            // unchanged.
            if (options.CompilerOptions != null)
            {
                args.Append(options.CompilerOptions + " ");
            }
            return args.ToString();
        }

        /// <summary>
        /// Объединяет строки.
        /// </summary>
        /// <param name="sa">Коллекция строк.</param>
        /// <param name="separator">Разделитель.</param>
        /// <returns>Объединенная строка.</returns>
        private static string JoinStringArray(string[] sa, string separator)
        {
            // Quotes every element and puts the separator between them. For example, {"a","b"}
            // with " " gives "a" "b" with quotes kept around each. Null or empty input gives an
            // empty string.
            if (sa == null || sa.Length == 0)
            {
                return string.Empty;
            }
            if (sa.Length == 1)
            {
                return "\"" + sa[0] + "\"";
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < (sa.Length - 1); i++)
            {
                sb.Append("\"");
                sb.Append(sa[i]);
                sb.Append("\"");
                sb.Append(separator);
            }
            sb.Append("\"");
            sb.Append(sa[sa.Length - 1]);
            sb.Append("\"");
            return sb.ToString();
        }

        /// <summary>
        /// Создает файл ответов для компилятора.
        /// </summary>
        /// <param name="options">Параметры компиляции.</param>
        /// <param name="cmdArgs">Параметры командной строки.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Reliability", 
                         "CA2000:Dispose objects before losing scope")]
        private static string GetResponseFileCmdArgs(CompilerParameters options, string cmdArgs)
        {
            // The .cmdline file is registered in the TempFiles collection, which therefore owns
            // its cleanup.
            string tempFileName = options.TempFiles.AddExtension("cmdline");
            Stream m_stream = new FileStream(tempFileName,
                                             FileMode.Create,
                                             FileAccess.Write, FileShare.Read);
            try
            {
                using (StreamWriter sw = new StreamWriter(m_stream, Encoding.UTF8))
                {
                    sw.Write(cmdArgs);
                    sw.Flush();
                }
            }
            finally
            {
                m_stream.Close();
            }
            // The returned argument line replaces the inline arguments. /noconfig skips the
            // compiler's default response file, and /fullpaths makes diagnostics carry absolute
            // file names.
            return "/noconfig /fullpaths @\"" + tempFileName + "\"";
        }

        /// <summary>
        /// Разбирает выходной поток компилятора.
        /// </summary>
        /// <param name="results">Результат компиляции.</param>
        /// <param name="line">Выходная строка.</param>
        private static void ProcessCompilerOutputLine(CompilerResults results, string line)
        {
            const string pattern = @"(^([^(]+)(\(([0-9]+),([0-9]+)\))?: )?(error|warning) ([A-Z]+[0-9]+) ?: (.*)";
            Regex re = new Regex(pattern);
            Match m = re.Match(line);
            if (m.Success)
            {
                CompilerError error = new CompilerError();
                // Group 3 is the optional "(line,col)" part. Without it the file name is not taken
                // either.
                if (m.Groups[3].Success)
                {
                    error.FileName = m.Groups[2].Value;
                    error.Line = int.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture);
                    error.Column = int.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture);
                }
                if (string.Compare(m.Groups[6].Value, "warning", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    error.IsWarning = true;
                }
                error.ErrorNumber = m.Groups[7].Value;
                error.ErrorText = m.Groups[8].Value;
                results.Errors.Add(error);
            }
        }

        /// <summary>
        /// Компилирует сборку.
        /// </summary>
        /// <param name="options">Параметры компиляции.</param>
        /// <param name="fileNames">Имена файлов для компиляции</param>
        /// <returns>Результат компиляции.</returns>
        [SuppressMessage("Microsoft.Reliability", 
                         "CA2000:Dispose objects before losing scope")]
        private static CompilerResults FromFileBatch(CompilerParameters options, string[] fileNames)
        {
            // Starting an external compiler process needs unmanaged-code permission, so the demand
            // is made up front.
            new SecurityPermission(SecurityPermissionFlag.UnmanagedCode).Demand();

            CompilerResults results = new CompilerResults(options.TempFiles);

            // Copying evidence needs ControlEvidence. The assert is reverted in finally so it
            // covers only this one assignment.
            new SecurityPermission(SecurityPermissionFlag.ControlEvidence).Assert();
            try
            {
                results.Evidence = options.Evidence;
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }

            bool outputFilesExist = false;
            // Only when the caller gave no output path. A placeholder file is then created and
            // remembered so a failed build can delete it. Compile always sets a path, so this
            // branch is not taken from there.
            if (string.IsNullOrEmpty(options.OutputAssembly))
            {
                string basePath = options.GenerateExecutable ? "exe" : "dll";
                options.OutputAssembly = results.TempFiles.AddExtension(basePath, !options.GenerateInMemory);
                new FileStream(options.OutputAssembly, FileMode.Create, FileAccess.ReadWrite).Close();
                outputFilesExist = true;
            }

            // With /debug:pdbonly the pdb is registered as kept. Otherwise it is registered as a
            // temp file for cleanup.
            if (options.CompilerOptions != null &&
                CultureInfo.InvariantCulture.CompareInfo.IndexOf(
                    options.CompilerOptions,
                    "/debug:pdbonly",
                    CompareOptions.IgnoreCase) != -1)
            {
                results.TempFiles.AddExtension("pdb", true);
            }
            else
            {
                results.TempFiles.AddExtension("pdb");
            }

            // Switches first, then the quoted source files.
            string cmdArgs = CmdArgsFromParameters(options) + " " + JoinStringArray(fileNames, " ");
            string userFileName = GetResponseFileCmdArgs(options, cmdArgs);
            if (userFileName != null)
            {
                cmdArgs = userFileName;
            }
            // The compiler is looked up in the runtime directory, first as csc.exe, then as
            // mcs.exe.
            string compilerPath = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "csc.exe");
            // Mono's framework folder holds mcs.exe, which takes the same options.
            if (!File.Exists(compilerPath))
                compilerPath = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "mcs.exe");
            // With neither present, InvalidOperationException is thrown. Compile catches only
            // IOException, so this exception leaves Compile after its finally block has run.
            if (!File.Exists(compilerPath))
            {
                throw new InvalidOperationException("CompilerNotFound " + compilerPath);
            }


            // csc writes its diagnostics to stdout, mcs to stderr; both are read, decoded as UTF-8
            // to match /utf8output.
            var psi = new ProcessStartInfo(compilerPath, cmdArgs) { CreateNoWindow = true, UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8, RedirectStandardError = true, StandardErrorEncoding = Encoding.UTF8 };
            var compilerProcess = new Process { StartInfo = psi };
            var errorOutput = new List<string>();

            // Both streams feed one list under a lock, because the two read events can fire on
            // different threads.
            compilerProcess.OutputDataReceived += (sender, e) => { lock (errorOutput) errorOutput.Add(e.Data); };
            compilerProcess.ErrorDataReceived += (sender, e) => { lock (errorOutput) errorOutput.Add(e.Data); };
            compilerProcess.Start();
            compilerProcess.BeginOutputReadLine();
            compilerProcess.BeginErrorReadLine();
            // WaitForExit with no timeout blocks until the compiler ends; for a process with
            // redirected asynchronous output it also waits for both streams to be read to the end.
            compilerProcess.WaitForExit();
            int nativeReturnValue = compilerProcess.ExitCode;
            compilerProcess.Dispose();
            results.NativeCompilerReturnValue = nativeReturnValue;
            
            // Output is parsed when the build failed or warnings were requested. Compile uses
            // level 2, so its runs are always parsed.
            if (nativeReturnValue != 0 || options.WarningLevel > 0)
            { 
                foreach (var line in errorOutput)
                {
                    // The end of each stream is signalled with a null line, which is skipped.
                    if (line != null)
                    {
                        results.Output.Add(line);
                        ProcessCompilerOutputLine(results, line);
                    }
                }
                // Only the placeholder created above is deleted. A caller-supplied output path is
                // left alone.
                if (nativeReturnValue != 0 && outputFilesExist)
                {
                    File.Delete(options.OutputAssembly);
                }
            }
            // Set even on failure, so callers must check the errors before using the path.
            results.PathToAssembly = options.OutputAssembly;
            
            return results;
        }

        /// <summary>
        /// Компилирует сборку.
        /// </summary>
        /// <param name="showErrorMessageBoxes">Показывать ошибки.</param>
        /// <param name="isChecking">Если истина, данный вызов компиляции является промежуточным 
        /// (для проверки сборки на возможность компиляции).</param>
        /// <param name="deleteTempFiles">Если истина, будут удаляться временные файлы.</param>
        /// <param name="assemblyName"></param>
        /// <returns>Истина, если компиляция была выполнена успешно.</returns>
        public virtual bool Compile(bool showErrorMessageBoxes, bool isChecking, bool deleteTempFiles, string assemblyName)
        {
            if (IsRunning)
            {
                // Метод для выполняющегося скрипта возвращает Истину, чтобы не генерировать сообщение о сбое откомпиляции.
                // На самом деле скомпилированный выполняющийся скрипт отсутствует,
                // поэтому IsCompiled возвращает Ложь. Сообщить наружу о работающем скрипте из-за
                // Compile невозможно, так как логика вызова Compile возвращает только один признак Ложь/Истина,
                // который используется для определения успешной компиляции. 
                return true;
            }

            if (ModuleList.Count == 0)
            {
                // Метод должен вернуть Истину, чтобы успешно завершить компиляцию объектов, 
                // не находящихся в ресурсах. 
                // Если не сделать этого, то пользователь будет получать сообщения о сбое
                // компиляции, когда попробует скомпилировать объекты в пустом проекте.
                return true;
            }
            // Earlier diagnostics are dropped only here, after the running and empty-project
            // exits, so those exits leave the previous errors in place.
            this.ScriptError.Clear();
            // A random name in the temp folder by default. A given assemblyName replaces it, for
            // example "Plant1" gives "Plant1.tmp", and a later run with the same name overwrites
            // that file.
            string tempFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tmp");
            
            if (!string.IsNullOrEmpty(assemblyName))
            {
                tempFileName = Path.Combine(Path.GetTempPath(), assemblyName + ".tmp");
            }

            CompilerParameters cp = new CompilerParameters();
            // /lib lets the compiler resolve bare reference names against the application folder
            // and the local settings folder.
            cp.CompilerOptions =
                string.Format("/define:TRACE /lib:\"{0}\",\"{1}\"",
                              Application.StartupPath, HostConfiguration.Instance.LocalSettingsPath);
            cp.GenerateInMemory = false;
            // Level 2 makes FromFileBatch parse the output even when the build succeeds, so
            // warnings reach ScriptError.
            cp.WarningLevel = 2;
            // Прописываем абсолютный путь к выходному файлу (Внутри сборки с помощью printf используется 
            // Environment.CurrentDirectory, а он должен быть папкой с krugservice.exe).
            cp.OutputAssembly = tempFileName;
            // HasDebugInformation's getter returns true, so /debug+ is passed and a pdb is
            // produced next to the temp file.
            cp.IncludeDebugInformation = HasDebugInformation;

            // These additions go through AddReference. The first time a name is new, it requests
            // recompilation, which replaces the shared data before compiling.
            AddReference("System.dll");
            AddReference("Ralvatix.Tools.dll");
            AddReference("Ralvatix.Krugol.dll");
            AddReference("Ralvatix.Tools.Scripting.dll");
            AddReferenceFromHostConfig();

            // References from AddReference are copied into the compiler parameters before the
            // per-module ones are added.
            foreach (string reference in GetReferences())
            {
                cp.ReferencedAssemblies.Add(reference);
            }

            // Web-service script clones referenced by the modules join ModuleList for this run
            // only. They take part in code generation but are taken out again before Compile
            // returns a result.
            List<ScriptModule> linkedModulesForCompile = MakeAdditionalWebModuleList();
            linkedModulesForCompile.ForEach(AddWebModule); // Для прогона компиляции нужно добавить дополнительные модули
                                                           // данные модули не участвуют в генерации кода и сохранении сборки.

            List<string> additionalReferences = new List<string>();
            // Must run before FromFileBatch. It writes the source file, fills m_sourceFilePath and
            // m_lastGeneratedSourceCode, and collects module-specific references.
            GenerateSourceCode(additionalReferences);
            foreach (string additionalReference in additionalReferences)
            {
                if (!cp.ReferencedAssemblies.Contains(additionalReference))
                {
                    cp.ReferencedAssemblies.Add(additionalReference);
                }
            }
            // В случае принудительной компиляции сборки, в которой есть код со ссылками на несуществующие сборки
            // компилятор падает с ошибкой. Ошибка связана с тем, что среди подключаемых сборок 
            // присутствуют не существующие, а если сборки не существует, то компилятор просто теряется и падает
            // с ошибкой. В данном куске кода идет попытка отфильтровать не существующие сборки.
            List<string> invalidAssemblies = new List<string>(cp.ReferencedAssemblies.Count);
            // Rules for dropping a reference: empty names; names starting with "Ralvatix." found
            // neither beside the host module nor in LocalSettingsPath; and rooted paths whose file
            // is missing. A bare "System.dll" passes all three because its directory part is empty
            // and not rooted.
            foreach (string referencedAssembly in cp.ReferencedAssemblies)
            {
                if (string.IsNullOrEmpty(referencedAssembly))
                {
                    invalidAssemblies.Add(referencedAssembly);
                    continue;
                }

                if (referencedAssembly.StartsWith("Ralvatix.") &&
                    !File.Exists(Path.Combine(Path.GetDirectoryName(HostConfiguration.GetModuleName()), referencedAssembly)) &&
                    !File.Exists(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, referencedAssembly)))
                {
                    invalidAssemblies.Add(referencedAssembly);
                    continue;
                }

                if (Path.IsPathRooted(Path.GetDirectoryName(referencedAssembly)) && !File.Exists(referencedAssembly))
                {
                    invalidAssemblies.Add(referencedAssembly);
                }
            }
            foreach (string invalidAssembly in invalidAssemblies)
            {
                cp.ReferencedAssemblies.Remove(invalidAssembly);
            }
            // The current directory is switched to the application folder for the compiler run and
            // restored in finally, whatever the outcome.
            string oldCurrentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Application.StartupPath;
            CompilerResults results;
            try
            {
                // Компилируем данную сборку
                results = FromFileBatch(cp, new[] {m_sourceFilePath});
            }
            catch (IOException e)
            {
                // Web modules are removed before any return, and the I/O failure is published
                // rather than thrown.
                linkedModulesForCompile.ForEach(RemoveWebModule);
                IOErrorPublisher.Publish(this, e);
                if (deleteTempFiles) DeleteTempFiles(Id);
                return false;
            }
            finally
            {
                // SyncModules also runs in finally, so the count map is pruned even when
                // compilation throws.
                Environment.CurrentDirectory = oldCurrentDirectory;
                SyncModules();
            }

            #region Upsources
            if (results.Errors.HasErrors || results.Errors.HasWarnings)
            {
                // The generated source is split into lines so error lines can be traced back to a
                // module and a user-visible line.
                string[] sourceLines = StringUtilities.StringToStringArray(m_lastGeneratedSourceCode);
                for (int i = 0; i < results.Errors.Count; i++)
                {
                    string memberName = string.Empty;
                    string errorText = results.Errors[i].ErrorText;
                    // The first module whose name appears in the error text wins. Its text is
                    // rewritten and a member name is extracted through ScriptVerifyManager.
                    foreach (ScriptModule module in ModuleList)
                    {
                        if (errorText.Contains(module.Name))
                        {
                            errorText = 
                                ScriptVerifyManager.ReplaceScriptModuleName(module.Id, results.Errors[i].ErrorText);

                            memberName = 
                                ScriptVerifyManager.GetMemberNameOfScriptModule(module.Id, results.Errors[i].ErrorText);
                            break;
                        }
                    }
                    // Stays empty unless the error can be attributed to one of the temporary web
                    // modules.
                    var moduleId = Guid.Empty;
                    // Если удалось выделить модуль асинхронной загрузки, то заменим имя
                    if (linkedModulesForCompile.Count > 0)
                    {
                        Guid markedModuleId;
                        string modulename = string.Empty;
                        ScriptModule asyncModule;
                        // Lookup order: first the module Id found by ScriptVerifyManager from the
                        // source lines, if it names a web module; otherwise the module name at the
                        // error line, compared ignoring case.
                        if (ScriptVerifyManager.TryGetModuleId(results.Errors[i], 
                                                               sourceLines, out markedModuleId) &&
                            linkedModulesForCompile.Exists(m => (m.Id == markedModuleId)))
                        {
                            asyncModule = linkedModulesForCompile.Find(m => m.Id == markedModuleId);
                            modulename = asyncModule.Name;
                        }
                        else
                        {
                            modulename =
                                ScriptVerifyManager.GetScriptModuleName(results.Errors[i].Line, sourceLines);
                            asyncModule = linkedModulesForCompile.Find(m => m.Name.Equals(modulename, 
                                                                                          StringComparison.InvariantCultureIgnoreCase));
                        }
                        if (asyncModule != null)
                        {
                            errorText = StringUtilities.FormatString(Strings.WebModuleError, modulename) + ". " + errorText;
                            moduleId = asyncModule.Id;
                        }
                    }
                    // A checking run reports the line and code part within the user's script. A
                    // real run reports the raw generated-source line and uses ClassDeclaration as
                    // the part.
                    ErrorInfo errorInfo =
                        new ErrorInfo(results.Errors[i].Column, 
                                      results.Errors[i].Line,
                                      isChecking ?
                                      ScriptVerifyManager.GetUserScriptErrorLine(results.Errors[i].Line, sourceLines) :
                                      results.Errors[i].Line,
                                      results.Errors[i].ErrorNumber, errorText,
                                      results.Errors[i].FileName, results.Errors[i].IsWarning,
                                      isChecking ?
                                      ScriptVerifyManager.GetUserScriptErrorPart(results.Errors[i].Line, sourceLines) :
                                      ScriptCodePart.ClassDeclaration, memberName);
                    errorInfo.ModuleId = moduleId;
                    ScriptError.AddErrorInfo(errorInfo);
                }
                // Warnings are recorded but do not fail the compile. Only errors cause the message
                // box, the trace entry and a false result.
                if (results.Errors.HasErrors)
                {
                    if (showErrorMessageBoxes)
                    {
                        ScriptError.ShowErrorMessageBox();
                    }
                    ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0,
                        StringUtilities.Format("Компиляция сборки \"{0}\" прошла неудачно: {1}", Name,
                                           ScriptError.GenerateErrorMessage()));
                    linkedModulesForCompile.ForEach(RemoveWebModule); // Добавляли модули для компиляции - теперь удаляем
                    if (deleteTempFiles) DeleteTempFiles(Id);
                    return false;
                }
            }
            #endregion

            // Gathers cleanup exceptions so that failing to delete temp files never turns a
            // successful build into a failure.
            var exc = new CompoundException(Strings.ErrorAssemblyModulesDelete);
            // Загружаем сборку в память
            try
            {
                // A checking compile only verifies that the code compiles. It loads nothing, so
                // SharedData and IsCompiled stay as they were.
                if (!isChecking)
                {
                    SharedData.LoadAssemblyData(tempFileName);
                    SharedData.LoadDebugData(Path.ChangeExtension(tempFileName, "pdb"));
                }
            }
            catch (Exception ex)
            {
                ScriptingLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                // On this exit the added web modules are removed and the temp files are deleted
                // as on the other failure exits.
                linkedModulesForCompile.ForEach(RemoveWebModule);
                if (deleteTempFiles) DeleteTempFiles(Id);
                return false;
            }

            // Удаляем для компиляции добавленный временный скрипт 
            try
            {
                // Web modules are removed first. If removal throws, the file deletions after it
                // are skipped and the exception is only collected.
                linkedModulesForCompile.ForEach(RemoveWebModule);
                File.Delete(tempFileName);
                File.Delete(Path.ChangeExtension(tempFileName, "pdb"));
            }
            catch (Exception ex)
            {
                exc.Add(ex);
            }
            // Cleanup problems are traced at Information level only.
            if (exc.Count > 0)
            {
                ScriptingLog.Trace.TraceData(TraceEventType.Information, 0, exc);
            }
            // Also removes the generated source file, so with temp deletion on, the file is gone
            // once Compile returns.
            if (deleteTempFiles) DeleteTempFiles(Id);

            return true;
        }

        /// <summary>
        /// Возвращает короткое имя типа загрузчика скрипта.
        /// </summary>
        /// <returns>Короткое имя типа загрузчика скрипта.</returns>
        public string GetScriptLoaderTypeShortName()
        {
            return ScriptLoaderTypeShortName;
        }

        /// <summary>
        /// Защита от простукивания m_moduleIdToRefCountMap, если компиляция прошла 
        /// по предыдущему удаленному модулю.
        /// </summary>
        private void SyncModules()
        {
            // Drops count-map entries whose Id no longer has any module in ModuleList. For
            // example, keys A and B with only module A in the list leave key A. Web modules are
            // never keys, so they are unaffected.
            List<Guid> exludeIds = new List<Guid>(m_moduleIdToRefCountMap.Count);
            exludeIds.AddRange(from moduleId in m_moduleIdToRefCountMap.Keys
                               where ModuleList.FirstOrDefault(m => (m.Id == moduleId)) == null
                               select moduleId);

            foreach (Guid exludeId in exludeIds)
            {
                m_moduleIdToRefCountMap.Remove(exludeId);
            }
            exludeIds.Clear();
        }

        /// <summary>
        /// Устанавливает признак того, что сборку требуется перекомпилировать.
        /// </summary>
        public void NeedCompile()
        {
            // While running, requests are ignored, so a running script keeps its shared data and
            // dirty state.
            if (IsRunning)
            {
                return;
            }
            // Replacing the shared data discards the compiled assembly it held, and Id, Name and
            // IsCompiled are then read from the new instance.
            m_sharedData = new ScriptAssemblySharedData();
            m_isDirty = true;
        }

        /// <summary>
        /// Добавляет ссылки на сборки Ralvatix из конфигурации.
        /// </summary>
        protected void AddReferenceFromHostConfig()
        {
            // Each configured name gets ".dll" appended and goes through AddReference, so names
            // that are already present are skipped.
            string[] vitalAssemblies = HostConfiguration.Instance.VitalAssemblies;
            foreach (string assName in vitalAssemblies)
            {
                // Configured names are given without an extension. For example "Ralvatix.Foo"
                // becomes "Ralvatix.Foo.dll".
                AddReference(assName + ".dll");
            }
        }
        #endregion

        #region ICloneable members
        /// <summary>
        /// Создает копию объекта.
        /// </summary>
        /// <returns>Копия объекта.</returns>
        public virtual object Clone()
        {
            // MemberwiseClone copies every field by reference, including m_sharedData, which the
            // clone and the original therefore share. The mutable collections and state are
            // replaced below.
            ScriptAssembly clone = (ScriptAssembly) MemberwiseClone();

            // клонируем список ссылок
            clone.m_references = new List<string>(m_references.Count);
            foreach (string reference in m_references)
            {
                clone.m_references.Add(reference);
            }

            // - модули не клонируются ==> список модулей будет пустым.
            //   в классе ScriptLibraryAssembly, где клонируется сборка, 
            //   восстановление ссылки на модуль происходит отдельно.
            clone.m_modules = new List<ScriptModule>();
            
            // клонируем список
            clone.m_moduleIdToRefCountMap = new Dictionary<Guid, int>(m_moduleIdToRefCountMap.Count);
            // Ids are copied with count 0, the same state a custom load produces.
            foreach (Guid id in m_moduleIdToRefCountMap.Keys)
            {
                clone.m_moduleIdToRefCountMap.Add(id, 0);
            }

            clone.m_scriptError = new ScriptError();    // не имеет смысла ссылаться на ошибку,
                                                        // относящуюся к исходной сборке.
            clone.m_isRunning = false;                  // клонированная сборка не запущена в исполнение

            // A clone is always reported as needing to be saved.
            clone.m_isDirty = true;
            
            return clone;
        }
        #endregion

        #region IDirtyState members
        /// <summary>
        /// Возвращает или устанавливает признак, 
        /// отражающий наличие или отсутствие сериализации данных объекта.
        /// </summary>
        public bool IsDirty
        {
            get { return m_isDirty; }
            // When an old format was loaded, the first attempt to set false only clears
            // m_isVersionChanged and leaves the object dirty. For example, a load of version 4
            // followed by IsDirty = false still reads true, and a second IsDirty = false then
            // clears it.
            set
            {
                // Если обнаружена устаревшая версия Scripting то предотвратим setter
                // от сброса флага вызванного в конструкторе
                if (!value && m_isVersionChanged)
                {
                    m_isVersionChanged = false;
                    return;
                }
                m_isDirty = value;
            }
        }
        #endregion
        
        #region IDisposable members
        /// <summary>
        /// Освобождает ресурсы, занятые объектом.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
        
        #region ISerializable members
        /// <summary>
        /// Выполняет сериализацию объекта ScriptAssembly данными, необходимыми для 
        /// воссоздания этого объекта.
        /// </summary>
        /// <param name="info">Хранит данными, необходимыми для сериализации или 
        /// десериализации объекта.</param>
        /// <param name="context">Описывает источник и назначение сериализуемого потока.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the current key names only. The legacy keys ModuleIds2 and References are
            // read but never written, and the current Version is stored so the next load is not
            // marked old.
            Constraints.CheckNotNull(info, "info");
            info.AddValue("Language", m_language);
            info.AddValue("HasDebugInformation", m_isHasDebugInfo);
            info.AddValue("SharedData", m_sharedData);
            info.AddValue("ModuleIdToRefCountMap", m_moduleIdToRefCountMap);
            info.AddValue("ReferencesList", m_references);
            info.AddValue("Version", Version);
        }
        #endregion

        #region Custom Serialization
        public virtual void Serialize(ICustomSerializer serializer)
        {
            // The write order here must stay identical to the read order in the
            // custom-deserializer constructor.
            Constraints.CheckNotNull(serializer, "serializer");
            serializer.Write(Version);
            serializer.Write((int)m_language);
            serializer.Write(m_isHasDebugInfo);
            // Only Ids are written. The reference counts are lost and come back as 0.
            serializer.Write(m_moduleIdToRefCountMap.Keys.Count);
            foreach (var id in m_moduleIdToRefCountMap.Keys)
            {
                CustomSerializerHelper.WriteGuid(serializer, id);
            }
            serializer.Write(m_references.Count);
            foreach (var reference in m_references)
            {
                serializer.Write(reference);
            }
            // Four empty placeholder strings. The reader skips exactly four strings, so the count
            // must not change on one side only.
            serializer.Write(string.Empty);
            serializer.Write(string.Empty);
            serializer.Write(string.Empty);
            serializer.Write(string.Empty);
            m_sharedData.Serialize(serializer);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // Loading goes through the ICustomDeserializer constructor instead; this instance
            // method always throws.
            throw new NotSupportedException();
        }
    
        #endregion

        #region IDeserializationCallback Members
        /// <summary>
        /// Выполняет десериализацию объекта ScriptAssembly.
        /// </summary>
        /// <param name="sender">Объект, вызвавший отложенную десериализацию.</param>
        public void OnDeserialization(object sender)
        {
            // Lets the Dictionary filled by the binary constructor finish populating itself before
            // the legacy data is merged below.
            m_moduleIdToRefCountMap.OnDeserialization(sender);
            // Legacy reference data replaces the current list outright.
            if (m_referencesForDeserialization != null)
            {
                m_references =
                    new List<string>((string[])m_referencesForDeserialization.ToArray(typeof(string)));
                m_referencesForDeserialization = null;
            }
            // Legacy map data clears the map first, so its Ids and counts win over anything read
            // under the newer key.
            if (m_moduleIdToRefCountMapForDeserialization != null)
            {
                m_moduleIdToRefCountMap.Clear();
                foreach (DictionaryEntry kvp in m_moduleIdToRefCountMapForDeserialization)
                {
                    m_moduleIdToRefCountMap[(Guid) kvp.Key] = (int) kvp.Value;
                }
                m_moduleIdToRefCountMapForDeserialization = null;
            }
            // These two reference names are removed from every assembly loaded through the binary
            // formatter.
            m_references.Remove("Ralvatix.ObjectModel.UI.dll");
            m_references.Remove("Ralvatix.Connectors.OPCConnector.dll");
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Предупреждает сборку, что Guid скрипт - модуля изменился.
        /// </summary>
        /// <param name="oldId">Старый Guid.</param>
        /// <param name="newId">Новый Guid.</param>
        internal void ScriptModuleChanged(Guid oldId, Guid newId)
        {
            // oldId must be in the map and newId must not be; otherwise the indexer or Add throws.
            // For example, old count 2 leaves old at 1 and adds new at 1, while old count 1
            // removes the old entry.
            int count = m_moduleIdToRefCountMap[oldId];
            count--;
            if (count <= 0)
            {
                m_moduleIdToRefCountMap.Remove(oldId);
            }
            else
            {
                m_moduleIdToRefCountMap[oldId] = count;
            }
            m_moduleIdToRefCountMap.Add(newId, 1);

            NeedCompile();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Делает список докомпилируемых скриптов для асинхронной загрузки.
        /// </summary>
        private List<ScriptModule> MakeAdditionalWebModuleList()
        {
            // For each module with user web-service references, asks the owner found from the
            // module's client for a clone of each referenced script module. The clones are
            // deduplicated by Id.
            List<ScriptModule> linkedModulesForCompile = new List<ScriptModule>();
            foreach (ScriptModule module in ModuleList)
            {
                IDictionary<Guid, string> webs = module.GetUserWebServiceReferences();
                if (webs.Count > 0)
                {
                    // Modules without an owner are skipped silently.
                    IWebSvcScript webSvcOwner = WebServiceScriptHelper.GetWebServicesOwner(module.Client);
                    if (webSvcOwner != null)
                    {
                        // An exception is traced and ends processing of the current module's
                        // references; the remaining modules are still processed.
                        try
                        {
                            foreach (var userRef in webs)
                            {
                                // Докомпилируем дополнительные модули
                                ScriptModule webscriptclone = webSvcOwner.GetCloneScriptModule(userRef.Key);
                                if (webscriptclone != null)
                                {
                                    if (!linkedModulesForCompile.Exists(v => v.Id == webscriptclone.Id))
                                    {
                                        linkedModulesForCompile.Add(webscriptclone);
                                    }
                                }
                            }
                        } 
                        catch(Exception ex)
                        {
                            ScriptingLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                        }
                    }
                }
            }
            return linkedModulesForCompile;
        }

        /// <summary>
        /// Генерирует исходный код для сборки и для ее модулей.
        /// </summary>
        /// <param name="additionalReferences">Дополнительные ссылки.</param>
        private void GenerateSourceCode(ICollection<string> additionalReferences)
        {
            // Builds the whole source. Each distinct module Id contributes its generated code
            // once, even when the module appears several times in ModuleList.
            StringBuilder sc = new StringBuilder();
            // Tracks Ids already emitted, so duplicate entries from reference counting produce
            // code once.
            Dictionary<Guid, bool> innGuid = new Dictionary<Guid, bool>(ModuleIdToRefCountMap.Count);
            CompoundException exc = new CompoundException(Strings.ErrorAssemblyWebModulesGenerate);
            for (int i = 0; i < ModuleList.Count; i++)
            {
                if (!innGuid.ContainsKey(ModuleList[i].Id))
                {
                    // System references are bare names and get ".dll" appended. They are added
                    // only if neither the assembly references nor the list collected so far
                    // contains them.
                    foreach (string systemReference in ModuleList[i].SystemReferences)
                    {
                        if (!ContainsReference(systemReference + ".dll") && 
                            !(additionalReferences.Contains(systemReference + ".dll")))
                        {
                            additionalReferences.Add(systemReference + ".dll");
                        }
                    }
                    // User references are compared and added as given, without any suffix.
                    foreach (string usedAssembly in ModuleList[i].GetUserReferences())
                    {
                        if (!ContainsReference(usedAssembly))
                        {
                            if (!additionalReferences.Contains(usedAssembly))
                            {
                                additionalReferences.Add(usedAssembly);
                            }
                        }
                    }
                    sc.AppendLine();
                    // A comment header with the module Id, then the module code between two fixed
                    // marker comments. The header and markers are part of the text Compile later
                    // searches to attribute error lines.
                    sc.AppendLine("/*Script Module, GUID={" + ModuleList[i].Id.ToString("D") + "}*/");
                    sc.Append("/*{C1169AF4-F8A9-40a3-9317-7C749F1B3715}*/"); 					
                    sc.Append(ModuleList[i].GenerateCode(additionalReferences));
                    sc.Append("/*{47907735-61BB-480f-A06A-0054C725C41D}*/");
                    sc.AppendLine();
                    innGuid.Add(ModuleList[i].Id, true);
                }            
            }

            if (exc.Count > 0)
            {
                ScriptingLog.Trace.TraceData(TraceEventType.Error, 0, exc);
            }
            innGuid.Clear();                              
            StringBuilder sb = new StringBuilder();

            // Second pass, again once per Id. For a module named Alpha and a loader short name
            // Loader, it emits: ModuleFactories["Alpha"] = delegate { return new Alpha.Loader();
            // };
            for (int i = 0; i < ModuleList.Count; i++)
            {
                if (!innGuid.ContainsKey(ModuleList[i].Id))
                {
                    sb.AppendLine("\t\t\tModuleFactories[\"" + ModuleList[i].Name + "\"] = delegate { return new " + ModuleList[i].Name + "." + ScriptLoaderTypeShortName + "(); };");
                    innGuid.Add(ModuleList[i].Id, true);
                }
            }
            // The parameters are added to a clone rather than to the static template. The filled
            // startup code is inserted at the front of the module code.
            var TempScriptModule = (ScriptInResource) s_scriptAssemblyStartupCode.Clone();
            TempScriptModule.AddParameter("{AssemblyNamespace}", Name);
            TempScriptModule.AddParameter("{ModuleFactoriesSetup}", sb.ToString());
            sc.Insert(0, TempScriptModule.ToString());

            // Stored before the file write, so it is set even if writing the file fails.
            m_lastGeneratedSourceCode = sc.ToString();           

            // A failure to create the folder or write the file is only traced, and the compiler
            // then reads whatever file already exists at that path.
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SourceFilePath));
                using (StreamWriter sw = new StreamWriter(SourceFilePath))
                {
                    sw.Write(m_lastGeneratedSourceCode);
                }
            }
            catch (Exception ex)
            {
                ScriptingLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
            

            // Breakpoints for all modules are saved against the generated source path under a name
            // built from the Id without hyphens.
            DebugSerializeHelper debugsh = new DebugSerializeHelper();
            string filename = Id.ToString().Replace("-", string.Empty);
            debugsh.SerializeAllBreakpoints(ModuleList, SourceFilePath, filename);
        }
        #endregion
    }
}
