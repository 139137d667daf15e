using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections;
using System.Security.Permissions;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.DebugScript;
using Ralvatix.Tools.Scripting.EventsBasedScripting;
using Ralvatix.Tools.Scripting.Helpers;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

//Ignore documentation missing warnings for:
// elements, constructors and the destructor, fields, delegates
#pragma warning disable 1591

namespace Ralvatix.Tools.Scripting
{
	#region ScriptModule class

	/// <summary>
	/// Base class for all script modules.  Script modules are the main class 
	/// responsible for managing scripts.  They are repsonsible for:
	/// <list type="bullet">
	/// <item>Managing script code, managing a script's arguments (<see cref="IArgumentEngine" />).</item>
	/// <item>Handling import directives and system references.</item>
	/// <item>Verification (by delegating to a child <see cref="IScriptChecker" />).</item>
	/// <item>Generating code (by delegating to a child <see cref="ScriptCodeGenerator" />).</item>
	/// </list>
	/// <para>
	/// Script Modules are a step towards making scripts as flexible as possible -- while maintaining
	/// performance.  As opposed to predefined script types (such as ScriptLimit or ScriptSignal),
	/// a director template or view can take any script module class and integrate it.  For example,
	/// a new limit checking algorithm could be created that reads more than one value, writes additional
	/// information about the alarm to a database, etc.  With the previous system, this alorithm
	/// would have to be integrated into all live implenentations of the limit checker.
	/// Instead, by allowing script modules to be freely tossed around between directors, the algoritm
	/// class could simply be added into a director.
	/// </para>
	/// </summary>
	[Serializable]
	[LDisplayName("ScriptModuleName")]
	public abstract class ScriptModule : MarshalByRefObject, ISerializable, ICustomSerializable, IDeserializationCallback, IVisitable
	{
		#region ScriptModule Data

		/// <summary>
		/// Written first by Serialize; the custom-deserializing constructor accepts versions 1
		/// through this value and throws for any other.
		/// </summary>
		private const int CurrentVersion = 4;

		private ArrayList m_imports;
		private ScriptModuleSharedData m_sharedData = new ScriptModuleSharedData();

		/// <summary>
		/// The argument engine is responsible for validating, providing
		/// and updating arguments for this script module.
		/// </summary>
		private ArgumentEngine m_argumentEngine;

		/// <summary>
		/// The list of references to system assemblies.
		/// </summary>
		private StringCollection m_systemReferences = new StringCollection();

		/// <summary>
		/// The list of user references to Ralvatix0 assemblies.
		/// </summary>
		/// <remarks>
		/// This list is saved in format:
		/// 1. Try to saving as relative path to the script directory. This directory
		/// is the directory of the owner's file, when m_client != null.
		/// 2. Assembly is in script directory so no path supply is needed.
		/// 3. Another place - save as it is.
		/// </remarks>
		private string[] m_userReferencesN = new string[0];

        /// <summary>
        /// The list of web service references that belong to the script host.
        /// </summary>
        private IDictionary<Guid, string> m_userWebServiceReferences = new Dictionary<Guid, string>();

        /// <summary>
        /// The part of the inital source code supplied at design time that belongs to local variables.
        /// </summary>
        private string m_localCodeUser = String.Empty;

        /// <summary>
        /// The part of the inital source code supplied at design time that belongs to constructor.
        /// </summary>
        private string m_constructorCodeUser = String.Empty;

        /// <summary>
        /// The part of the inital source code supplied at design time that belongs to destructor.
        /// </summary>
        private string m_destructorCodeUser = String.Empty;

        /// <summary>
        /// List of breakpoints for debugging  
        /// </summary>
        protected IList<Breakpoint> m_breakpoints;

        /// <summary>
        /// Id uniquely identifies script module in scope of script library.
        /// </summary>
        private Guid m_uniqueScriptId;

        /// <summary>
        /// Script module library client.
        /// </summary>
        private IScriptModuleClient m_client;

        /// <summary>
        /// Script assembly in which compiled code is stored.
        /// </summary>
        private ScriptAssembly m_scriptAssembly;

        /// <summary>
        /// The list of deserialized events information related to script.
        /// </summary>
        private readonly EventSourceItemCollection m_eventSourceItemsForDeserialization;

		/// <summary>
		/// Indicates whether the script has been changed since the 
		/// last save operation.
		/// </summary>
		protected bool m_isDirty = true;

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Creates a new instance of a script module.
		/// </summary>
		/// <param name="argumentEngine">The initial argument engine to use
		/// in the script.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if 
		/// <paramref name="argumentEngine" /> is <see langword="null" />.</exception>
		protected ScriptModule(ArgumentEngine argumentEngine)
		{
			Constraints.CheckNotNull(argumentEngine, "argumentEngine");
			
			m_imports = new ArrayList();
			m_argumentEngine = argumentEngine;
			// The engine keeps a back reference to its module; Clone and OnDeserialization restore
			// it the same way.
			m_argumentEngine.m_scriptModule = this;
			
			m_systemReferences.Add("System.Drawing");
			m_systemReferences.Add("System.Windows.Forms");
			m_systemReferences.Add("Ralvatix.Krugol");

			
			// AddImport marks the module dirty, so a fresh module starts dirty with a new
			// shared-data Id.
			AddImport("System");
			AddImport("System.Windows.Forms");
			AddImport("System.Diagnostics");
			AddImport("Ralvatix.Tools");
			AddImport("Ralvatix.Tools.Scripting");
			AddImport("Ralvatix.Tools.Scripting.Algorithms");
			AddImport("Ralvatix.ObjectModel.AlarmServiceInterfaces");
			AddImport("Ralvatix.ObjectModel.HistoricalServiceInterfaces");
            AddImport("Ralvatix.ObjectModel.WebServicesInterfaces");
            AddImport("Ralvatix.ObjectModel.WebServicesInterfaces.Runtime");
            AddImport("Ralvatix.ObjectModel.NotificationServiceInterfaces");
            AddImport("Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions");

			m_uniqueScriptId = Guid.NewGuid();

            m_breakpoints = new List<Breakpoint>();
		}

		/// <summary>
		/// Supports serialization for .NET Remoting.
		/// </summary>
		/// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if <paramref name="info" />
		/// is null.</exception>
        protected ScriptModule(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            // Older .NET-serialized data may lack optional keys; each missing one keeps its field
            // initializer.
            if (SerializationUtilities.IsValueExists("_systemReferences", info))
            {
                m_systemReferences = (StringCollection)info.GetValue("_systemReferences", typeof(StringCollection));
            }
            m_argumentEngine = (ArgumentEngine)info.GetValue("_argumentEngine", typeof(ArgumentEngine));
            m_constructorCodeUser = info.GetString("_constructorCodeUser");
            m_localCodeUser = info.GetString("_localCodeUser");
            m_imports = (ArrayList)info.GetValue("_imports", typeof(ArrayList));
            m_sharedData = new ScriptModuleSharedData((Guid)info.GetValue("_id", typeof(Guid)));
            if (SerializationUtilities.IsValueExists("_compiled", info))
            {
                m_sharedData.Compiled = info.GetBoolean("_compiled");
            }
            if (SerializationUtilities.IsValueExists("_userReferencesN", info))
            {
                m_userReferencesN = (string[])info.GetValue("_userReferencesN", typeof(String[]));
            }
            if (SerializationUtilities.IsValueExists("_destructorCodeUser", info))
            {
                m_destructorCodeUser = info.GetString("_destructorCodeUser");
            }
            if (SerializationUtilities.IsValueExists("_uniqueScriptId", info))
            {
                m_uniqueScriptId = (Guid)info.GetValue("_uniqueScriptId", typeof(Guid));
                // An empty stored Id is replaced so every module keeps a distinct identity within
                // its library.
                if (m_uniqueScriptId == Guid.Empty)
                {
                    m_uniqueScriptId = Guid.NewGuid();
                }
            }
            else
            {
                m_uniqueScriptId = Guid.NewGuid();
            }

            m_breakpoints = new List<Breakpoint>();
            if (SerializationUtilities.IsValueExists("_breakpoints", info))
            {
                m_breakpoints = (IList<Breakpoint>)info.GetValue("_breakpoints", typeof(IList<Breakpoint>));
            }

            if (SerializationUtilities.IsValueExists("_userWebServiceReferences", info))
            {
                m_userWebServiceReferences = (IDictionary<Guid, string>)info.GetValue("_userWebServiceReferences", typeof(IDictionary<Guid, string>));
            }

            // Loading is not a user change; this sets the field directly so the shared-data Id
            // read from the stream is kept.
            m_isDirty = false;
        }


        protected ScriptModule(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            var version = deserializer.ReadInt32();

            // The field order here must match Serialize exactly, including the empty placeholder
            // strings.
            if (version > 0 && version <= CurrentVersion)
            {
                m_systemReferences = CustomSerializerHelper.ReadCollection(deserializer);
                m_userReferencesN = CustomSerializerHelper.ReadStrings(deserializer);

                m_argumentEngine = deserializer.ReadObject<ArgumentEngine>();

                if (version == 1)
                {
                    // Only version 1 stored event sources, so this collection is null for every
                    // other version.
                    m_eventSourceItemsForDeserialization = deserializer.ReadObject<EventSourceItemCollection>() ?? new EventSourceItemCollection();
                }

                deserializer.ReadString(); // dummy instead of m_originalCode

                m_constructorCodeUser = deserializer.ReadString();

                m_localCodeUser = deserializer.ReadString();

                deserializer.ReadString(); // dummy instead of m_code
                deserializer.ReadString(); // dummy instead of m_codeLocals
                deserializer.ReadString(); // dummy instead of m_codeUser
                deserializer.ReadString(); // dummy instead of m_codeProvided

                m_imports = new ArrayList();
                int importsCount = deserializer.ReadInt32();

                for (int i = 0; i < importsCount; i++)
                {
                    m_imports.Add(deserializer.ReadString());
                }

                // Keeps the stored Id, so a loaded module counts as unchanged relative to what was
                // compiled before saving.
                m_sharedData = new ScriptModuleSharedData(CustomSerializerHelper.ReadGuid(deserializer))
                {
                    Compiled = deserializer.ReadBoolean()
                };

                m_destructorCodeUser = deserializer.ReadString();

                m_breakpoints = new List<Breakpoint>();

                // Versions below 3 had no unique Id or breakpoints; a new Id is then issued and
                // the breakpoint list stays empty.
                if (version >= 3)
                {
                    m_uniqueScriptId = CustomSerializerHelper.ReadGuid(deserializer);
                    if (m_uniqueScriptId == Guid.Empty)
                    {
                        m_uniqueScriptId = Guid.NewGuid();
                    }

                    CustomSerializerHelper.ReadCollection(deserializer, m_breakpoints, false);
                }
                else
                {
                    m_uniqueScriptId = Guid.NewGuid();
                }

                // Versions below 4 had no web service references, so the empty dictionary from the
                // field initializer remains.
                if (version >= 4)
                {
                    m_userWebServiceReferences = CustomSerializerHelper.ReadDictionaryGuidString(deserializer);

                }
            }
            else
            {
	            throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
            }

            m_isDirty = false;
        }

		#endregion

        #region Properties
        
		/// <summary>
		/// Gets script unique instance id, which is changed every time, script is modified.
		/// This property is extremelly useful where we must calculate whether script was modified or not.
		/// </summary>
        public Guid Id => m_sharedData.Id;

        /// <summary>
        /// Gets the uniqe id of this script, which identifies the script
        /// in scope of a particluar script library.
        /// </summary>
        public Guid UniqueScriptId => m_uniqueScriptId;

        /// <summary>
        /// Gets the name of this script.
        /// </summary>
        public virtual string Name => m_sharedData.Name;

        /// <summary>
        /// Gets the argument engine for this script module.
        /// </summary>
        public IArgumentEngine ArgumentEngine => m_argumentEngine;

        /// <summary>
        /// Gets the list of references to system assemblies used by this 
        /// script module.
        /// </summary>
        public StringCollection SystemReferences => m_systemReferences;

        /// <summary>
        /// Gets the list of imports used by this script module.
        /// </summary>
        /// <returns>A copy of the inernal set of imports.</returns>
        public List<string> Imports
        {
            // Builds a new list on each call; changes to it do not reach the module.
            get
            {
                var imports = new List<string>();

                foreach (string import in m_imports)
                {
                    imports.Add(import);
                }

                return imports;
            }
        }

        /// <summary>
        /// Gets and sets the source code that is defined by the user
        /// as being 'local' variables.
        /// </summary>
        public string LocalCodeUser
        {
            get { return m_localCodeUser; }
            set
            {
                // The read-only check applies only when a client is attached; a detached module
                // can always be edited.
                Constraints.CheckNotNull(value, "LocalCodeUser");

                // Prevent modification in Read-Only mode
                if (m_client != null)
                    Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);
                
                m_localCodeUser = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Gets and sets the source code that is defined by the user
        /// as being part of the 'constructor'.
        /// </summary>
        public string ConstructorUser
        {
            get { return m_constructorCodeUser; }
            set
            {
                Constraints.CheckNotNull(value, "ConstructorUser");

                // Prevent modification in Read-Only mode
                if (m_client != null)
                    Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

                m_constructorCodeUser = value;
                IsDirty =  true;
            }
        }

        /// <summary>
        /// Gets and sets the source code that is defined by the user
        /// as being part of the 'destructor'.
        /// </summary>
        public string DestructorUser
        {
            get { return m_destructorCodeUser; }
            set
            {
                Constraints.CheckNotNull(value, "DestructorUser");

                // Prevent modification in Read-Only mode
                if (m_client != null)
                    Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

                m_destructorCodeUser = value;
                IsDirty = true;
            }
        }

        public IScriptModuleClient Client
        {
            get { return m_client; }
            set { m_client = value; }
        }

        /// <summary>
        /// Compiled code is stored in this script assembly. Script module obtains information
        /// about script code changes from script library.
        /// </summary>
        public ScriptAssembly ScriptAssembly
        {
            get { return m_scriptAssembly; }
            internal set { m_scriptAssembly = value; }
        }

        internal EventSourceItemCollection EventSourceItemsForDeserialization => m_eventSourceItemsForDeserialization;

        /// <summary>
        /// Get or set list of breakpoints for debugging 
        /// </summary>
        public virtual IList<Breakpoint> Breakpoints
        {
            get
            {
                // Reading this property refreshes each breakpoint's owner Id and algorithm name,
                // and marks the module dirty through the field when a name had gone stale, without
                // issuing a new shared-data Id.
                foreach (var breakpoint in m_breakpoints)
                {
                    breakpoint.ScriptModuleId = m_uniqueScriptId;
                    var algorithmName = NameUtilities.GetFullName(this);
                    if (breakpoint.AlgorithmName != algorithmName)
                    {
                        breakpoint.AlgorithmName = algorithmName;
                        m_isDirty = true;
                    }
                }
                return m_breakpoints;
            }
            set
            {
                m_breakpoints = value;
            }
        }

        /// <summary>
        /// Provides definite knowledge about how many breakpoint was set by user
        /// </summary>
        public int BreakPointsCount => m_breakpoints?.Count ?? 0;

	    public virtual bool IsUse35Compiler => false;

	    #endregion

        #region Methods
		/// <summary>
		/// Adds an array of user references (file paths) to the script 
		/// module.
		/// </summary>
		/// <param name="value">The list of user references to add.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if 
		/// <paramref name="value" /> is <see langword="null" />.</exception>
		public void AddUserReferences(string[] value)
		{
			Constraints.CheckNotNull(value, "UserReferences");

			// Prevent modification in Read-Only mode
			if (m_client != null)
				Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

		    var existingRelativeReferences =
		        new List<string>(m_userReferencesN);
            // Merges without duplicates by comparing relative forms, so the same file given as
            // absolute and relative paths counts once.
            var newRelativeReferences =
                new List<string>(MakeRelative(value ?? new string[0], GetProjectItemDirectory()));

            foreach (var newReference in newRelativeReferences)
            {
                if (!existingRelativeReferences.Contains(newReference))
                {
                    existingRelativeReferences.Add(newReference);
                }
            }

		    m_userReferencesN = existingRelativeReferences.ToArray();

			IsDirty = true;
		}

		/// <summary>
		/// Sets user references (file paths) for the script module.
		/// </summary>
		/// <param name="value">A list of user refrences.</param>
		public void SetUserReferences(string[] value)
		{
			Constraints.CheckNotNull(value, "UserReferences");

			// Prevent modification in Read-Only mode
			if (m_client != null)
				Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

            // Replaces the whole list; duplicates in the input are kept.
            m_userReferencesN = MakeRelative(value ?? new string[0], GetProjectItemDirectory());
            IsDirty = true;
		}

		/// <summary>
		/// Gets the list of user references (file paths) contained in the script
		/// module.
		/// </summary>
		/// <returns>The list of user references.</returns>
		public string[] GetUserReferences()
		{
		    var returnValue =
		        MakeAbsolute(m_userReferencesN, GetProjectItemDirectory());

		    return returnValue;
		}

        /// <summary>
        /// Adds an collection of user web service references to the script 
        /// module.
        /// </summary>
        /// <param name="value">The list of user references to add.</param>
        /// <exception cref="ArgumentNullException">Thrown if 
        /// <paramref name="value" /> is <see langword="null" />.</exception>
        public void AddUserWebServiceReferences(IDictionary<Guid, string> value)
        {
            Constraints.CheckNotNull(value, "UserWebServiceReferences");

            // Prevent modification in Read-Only mode
            if (m_client != null)
                Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

            foreach (var item in value)
            {
                // Keys already present keep their existing value; incoming entries for them are
                // ignored.
                if (!m_userWebServiceReferences.Keys.Contains(item.Key))
                    m_userWebServiceReferences.Add(item);
            }

            IsDirty = true;
        }

        /// <summary>
        /// Sets user web service references for the script module.
        /// </summary>
        /// <param name="value">A list of user references.</param>
        public void SetUserWebServiceReferences(IDictionary<Guid, string> value)
        {
            Constraints.CheckNotNull(value, "UserWebServiceReferences");

            // Prevent modification in Read-Only mode
            if (m_client != null)
                Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

            // Stored as a deep copy so the caller's dictionary can change later without affecting
            // the module.
            m_userWebServiceReferences = ArrayUtilities.DeepClone(value);
            IsDirty = true;
        }

        /// <summary>
        /// Gets the collection of user web service references contained in the script
        /// module.
        /// </summary>
        /// <returns>The list of user references.</returns>
        public IDictionary<Guid, string> GetUserWebServiceReferences()
        {
            // Returns a copy; edits must go through the Add or Set methods so the module becomes
            // dirty.
            return ArrayUtilities.DeepClone(m_userWebServiceReferences);
        }
		
		/// <summary>
		/// Adds a list of imports to the script module.
		/// </summary>
		/// <param name="importNames">The imports to add.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if 
		/// importNames is <see langword="null" />.</exception>
		public void AddImports(string[] importNames)
		{
			Constraints.CheckNotNull(importNames, "importNames");

			// Prevent modification in Read-Only mode
			if (m_client != null)
				Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

			foreach (string importName in importNames)
			{
				AddImport(importName);
			}

		}

		/// <summary>
		/// Adds an import to the script module.
		/// </summary>
		/// <remarks>
		/// The import is added only if it is not present yet.
		/// </remarks>
		/// <param name="importName">The import to add.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if 
		/// <paramref name="importName" /> is <see langword="null" />.</exception>
		public void AddImport(string importName)
		{
			Constraints.CheckNotNull(importName, "importName");

			// Prevent modification in Read-Only mode
			if (m_client != null)
				Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

			if (!ContainsImport(importName))
			{
				m_imports.Add(importName);
				// Adding an import that is already present leaves the dirty flag and the
				// shared-data Id unchanged.
				IsDirty = true;
			}
		}

		/// <summary>
		/// Removes the specified import directive from the script.
		/// </summary>
		/// <param name="importName">The import to remove.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if <paramref name="importName" />
		/// is <see langword="null" />.</exception>
		public void RemoveImport(string importName)
		{
			Constraints.CheckNotNull(importName, "importName");

			// Prevent modification in Read-Only mode
			if (m_client != null)
				Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

			foreach (string item in m_imports)
			{
				if (item.Equals(importName))
				{
					IsDirty = true;
					// Removing inside the foreach is allowed only because the loop breaks at once;
					// continuing would make the enumerator throw.
					m_imports.Remove(item);
					break;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the script module contains an import with
		/// the specified name.
		/// </summary>
		/// <param name="importName">The import to search for.</param>
		/// <returns><see langword="true" /> if <paramref name="importName" /> is found
		/// in the internal set of imports; otherwise, <see langword="false" />.</returns>
		public bool ContainsImport(string importName)
		{
            foreach (string import in m_imports)
            {
                // Comparison is exact and case-sensitive, as is the match in RemoveImport.
                if (import == importName)
                {
                    return true;
                }
            }

		    return false;
		}

		/// <summary>
		/// Sets the import list.
		/// </summary>
		/// <param name="imports">The imports to place in the script module.  This completely
		/// replaces the inetnral set of imports.</param>
		public void SetImports(string[] imports)
		{
			Constraints.CheckNotNull(imports, "imports");

			// Prevent modification in Read-Only mode
			if (m_client != null)
				Constraints.CheckNotIsReadOnly(m_client.IsReadOnly);

			m_imports.Clear();

		    foreach (var import in imports)
		    {
		        // Blank or whitespace-only entries are skipped; a null element would throw here.
		        if (import.Trim().Length > 0)
		        {
		            AddImport(import);
		        }
		    }
		}

		/// <summary>
		/// Gets the list of imports present in this script module.
		/// </summary>
		/// <returns>The set of imports.</returns>
		public string[] GetImports()
		{
			return (string[])m_imports.ToArray(typeof(string));
		}

	    /// <summary>
	    /// Returns an empty string when there is no client, no service provider or no path
	    /// provider.
	    /// </summary>
	    private string GetProjectItemDirectory()
	    {
            // Get startup path of current project item
            var scriptClient = Client;
		    if (scriptClient != null)
		    {
		        var serviceProvider = scriptClient.OwnerObject as IServiceProvider;
		        if (serviceProvider != null)
		        {
		            var pathProvider =
		                (IPathProvider) serviceProvider.GetService(typeof (IPathProvider));
		            if (pathProvider != null)
		            {
		                return System.IO.Path.GetDirectoryName(pathProvider.FullFileName);
		            }
		        }
		    }

            return string.Empty;
	    }

        static private string[] MakeRelative(IList<string> absoluteReferences, string baseDirectory)
        {
            var count = absoluteReferences.Count;
            var baseDir =
                string.IsNullOrEmpty(baseDirectory)
                ? string.Empty
                : System.IO.Path.GetDirectoryName(baseDirectory);
            var relativeReferences = new string[count];
            for (var i = 0; i < count; ++i)
            {
                var absolute = absoluteReferences[i];
                // Prefix check ignores case, so a path whose only difference is letter case still
                // becomes relative.
                relativeReferences[i] =
                    absolute.StartsWith(baseDir, StringComparison.CurrentCultureIgnoreCase)
                        ? PathUtilities.MakeRelative(baseDirectory, absolute)
                        : absolute;
            }

            return relativeReferences;
        }

        static private string[] MakeAbsolute(IList<string> relativeReferences, string baseDirectory)
        {
            var count = relativeReferences.Count;
            var absoluteReferences = new List<string>(count);
            for (var i = 0; i < count; ++i)
            {
                var relative = relativeReferences[i];
                // Empty entries are dropped, so the result can be shorter than the stored list.
                if (!string.IsNullOrEmpty(relative))
                {
                    var absolute =
                        System.IO.Path.IsPathRooted(relative)
                            ? relative
                            : PathUtilities.RestoreFromRelative(baseDirectory, relative);
                    // A path that does not resolve to an existing file is returned as stored,
                    // whether it was relative or rooted.
                    if (!System.IO.File.Exists(absolute))
                    {
                        absolute = relative;
                    }

                    absoluteReferences.Add(absolute);
                }
            }

            return 
                absoluteReferences.ToArray();
        }

		/// <summary>
		/// Clones the script module.
		/// </summary>
		/// <returns>The copy.</returns>
		public virtual object Clone()
		{
			// MemberwiseClone shares every reference field, so each mutable collection below gets
			// its own copy.
			var scriptModule = (ScriptModule)MemberwiseClone();
			scriptModule.m_imports = new ArrayList(ArrayList.Adapter(m_imports));
			scriptModule.m_systemReferences = new StringCollection();
			foreach (var reference in m_systemReferences)
			{
				scriptModule.m_systemReferences.Add(reference);
			}
			// The copy is detached from the owner and compiled assembly; it is not read-only until
			// a new client is set.
			scriptModule.m_client = null;
            scriptModule.m_scriptAssembly = null;
			scriptModule.m_argumentEngine = (ArgumentEngine)ArgumentEngine.Clone();
			scriptModule.m_argumentEngine.m_scriptModule = scriptModule;
			// Set through the field, so the copy keeps the source's shared data until its next
			// change issues a new Id.
			scriptModule.m_isDirty = true;

            // Assign new script Id - we create a new instance - old one will be released and lost...
            scriptModule.m_uniqueScriptId = Guid.NewGuid();

            var clonedBreakpoints = new List<Breakpoint>();
            foreach (var breakpoint in m_breakpoints)
            {
                clonedBreakpoints.Add((Breakpoint)breakpoint.Clone());
            }
            scriptModule.m_breakpoints = clonedBreakpoints;
            scriptModule.m_userWebServiceReferences = ArrayUtilities.DeepClone(m_userWebServiceReferences);
			return scriptModule;
		}

        /// <summary>
        /// Returns true if the script module differs from the last reference version (i.e. the
        /// last time the person saved or generated code.
        /// </summary>
        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                m_isDirty = value;
                // Every change issues a new shared-data Id and name, and the script assembly is
                // told the old and new Id so it can tell that compiled code is out of date.
                // Setting false keeps the current Id.
                if (m_isDirty)
                {
                    var oldId = m_sharedData.Id;
                    m_sharedData = new ScriptModuleSharedData();
                    if (m_scriptAssembly != null)
                    {
                        m_scriptAssembly.ScriptModuleChanged(oldId, m_sharedData.Id);
                    }
                }
            } 
        }

		/// <summary>
		/// Verifies the particular contents of this script.
		/// </summary>
		/// <returns>A checker that can be queried to generate any error strings.  Guaranteed
		/// to return some type (rather than returning null).</returns>
		/// <exception cref="ApplicationException">Thrown if code could not be generated.</exception>
	    public abstract IScriptChecker CreateScriptChecker();

        /// <summary>
        /// Generates compilable code from the contents of this script.  The generated code
        /// could have a non-empty string, just because the script is broken -- the developer always
        /// should check for errors first.
        /// </summary>
        /// <returns>The code as a string.</returns>
        /// <exception cref="ApplicationException">Thrown if code could not be generated.</exception>
        public abstract string GenerateCode(ICollection<string> referenсedAssemblies);

        public abstract bool HaveScripts();

        public abstract List<ScriptName> GetScriptsName();

        public abstract bool GetLibraryStatus();
#region ISerializable Members

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			info.AddValue("_systemReferences", m_systemReferences);
			info.AddValue("_userReferencesN", m_userReferencesN);
			info.AddValue("_argumentEngine", m_argumentEngine);
			info.AddValue("_constructorCodeUser", m_constructorCodeUser);
			info.AddValue("_localCodeUser", m_localCodeUser);
			info.AddValue("_imports", m_imports);
			info.AddValue("_id", m_sharedData.Id);
			info.AddValue("_compiled", m_sharedData.Compiled);
			info.AddValue("_destructorCodeUser", m_destructorCodeUser);
			info.AddValue("_uniqueScriptId", m_uniqueScriptId);
            info.AddValue("_breakpoints", m_breakpoints);
			// Key names must match those read by the serialization constructor; renaming one
			// breaks loading of existing data.
			info.AddValue("_userWebServiceReferences", m_userWebServiceReferences, typeof(IDictionary<Guid,string>));
		}

#endregion  // ISerializable

#region CustomSerializer implementation

		/// <summary>
		/// Writes this object on a custom serializer
		/// </summary>
		/// <remarks>
		/// This method can be overriden to persist additional states. 
		/// The derived method must call base class method. 
		/// </remarks>
		/// <exception cref="ArgumentNullException">Thrown if serializer is a null reference</exception>
		/// <param name="serializer">The custom serializer</param>
		public virtual void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			//Write the version at the begining. 
			serializer.Write(CurrentVersion);
            CustomSerializerHelper.WriteCollection(serializer, m_systemReferences);
			CustomSerializerHelper.WriteStrings(serializer, m_userReferencesN);
			serializer.Write(m_argumentEngine);
			// Empty placeholders keep the stream layout readable by the deserializer, which skips
			// these same positions.
			serializer.Write(String.Empty); // dummy instead of m_originalCode
			serializer.Write(m_constructorCodeUser);
			serializer.Write(m_localCodeUser);
			serializer.Write(String.Empty); // dummy instead of m_code
			serializer.Write(String.Empty); // dummy instead of m_codeLocals
			serializer.Write(String.Empty); // dummy instead of m_codeUser
			serializer.Write(String.Empty); // dummy instead of m_codeProvided

			serializer.Write(m_imports.Count);
			for (int i = 0; i < m_imports.Count; i++)
			{
				serializer.Write((string)m_imports[i]);
			}

            CustomSerializerHelper.WriteGuid(serializer, m_sharedData.Id);
			serializer.Write(m_sharedData.Compiled);
			serializer.Write(m_destructorCodeUser);
			CustomSerializerHelper.WriteGuid(serializer, m_uniqueScriptId);
            CustomSerializerHelper.WriteCollection(serializer, m_breakpoints);
			CustomSerializerHelper.WriteDictionaryGuidString(serializer, m_userWebServiceReferences);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			// Reading goes through the deserializing constructor, never through this method.
			throw new NotSupportedException();
		}

#endregion  // CustomSerialize

#region IDeserializationCallback implementation

		public virtual void OnDeserialization(Object sender)
		{
			// have to point this back through the object tree manually for .NET to be happy.
			m_argumentEngine.m_scriptModule = this;
		}

#endregion //IDeserializationCallback implementation

#region IVisitable implementation

		public void AcceptVisitor(Visitor visitor)
		{
			var visited = new ArrayList();
			// When descending, only reachable web service objects are visited; otherwise the
			// client is the single related object.
			if (visitor.IsGoChild())
			{
				var webServiceReferences = GetUserWebServiceReferences();
				if (webServiceReferences.Count > 0)
				{
					var webSvcScript = WebServiceScriptHelper.GetWebServicesOwner(Client);
					if (webSvcScript != null)
					{
						try
						{
							foreach (var webSvcDefinition in webServiceReferences)
							{
								var obj = webSvcScript.GetVerificableObject(webSvcDefinition.Key);
								if (obj != null)
								{
									visited.Add(obj);
								}
							}
						}
						catch (Exception ex)
						{
							ScriptingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
						}
					}
				}
			}
			else
			{
				visited.Add(Client);
			}

			visitor.Visit(this, visited.ToArray());
		}
        #endregion

	    internal void ArgumentEngine_ArgumentInfosChanged(object sender, CollectionChangeEventArgs e)
	    {
	        
        }

		#endregion
	}

	#endregion
}
