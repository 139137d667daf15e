/*
 * Process-wide static registry. Four dictionaries map module Guids to ModuleInfo for server,
 * project server, component and client modules, and a separate list holds loaded module objects.
 * Registration adds an entry only when its Guid is absent, so the first registration of a Guid
 * wins. The list properties return new copies of the dictionary values, except GetLoadedModules,
 * which returns the live list. FindLoadedAssembly searches the assemblies already loaded into the
 * current AppDomain.
 */
namespace Ralvatix.TDS.Tools
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;

  public static class RegistratorModules
  {
    private static readonly Dictionary<Guid, ModuleInfo> m_serverModules = new Dictionary<Guid, ModuleInfo>();
    private static readonly Dictionary<Guid, ModuleInfo> m_projectServerModules = new Dictionary<Guid, ModuleInfo>();
    private static readonly Dictionary<Guid, ModuleInfo> m_componentsModules = new Dictionary<Guid, ModuleInfo>();
    private static readonly Dictionary<Guid, ModuleInfo> m_clientModules = new Dictionary<Guid, ModuleInfo>();
    private static readonly List<object> m_loadedModules = new List<object>();

    /// <summary>
    /// Compares the simple assembly name exactly and case-sensitively, so "Foo" matches assembly
    /// Foo but "Foo.dll" does not. Returns the first match, or null.
    /// </summary>
    public static Assembly FindLoadedAssembly(string assemlyFileName)
    {
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assembly.GetName().Name.Equals(assemlyFileName))
          return assembly;
      }
      
      return null;
    }

    #region Registrator
    /// <summary>
    /// Register module for server.
    /// </summary>
    /// <param name="guid">Module guid.</param>
    /// <param name="assemblyName">Assmbly name.</param>
    /// <param name="assemblyObject">Object name.</param>
    public static void RegisterWideTrackServerModule(Guid guid, string assemblyName, string assemblyObject)
    {
      // A repeated Guid is ignored, and the earlier names stay registered.
      if (!m_serverModules.ContainsKey(guid))
      {
        m_serverModules.Add(guid, new ModuleInfo(guid, assemblyName, assemblyObject));
      }
    }

    public static void RegisterProjectServerModule(Guid guid, string assemblyName, string assemblyObject)
    {
      if (!m_projectServerModules.ContainsKey(guid))
      {
        m_projectServerModules.Add(guid, new ModuleInfo(guid, assemblyName, assemblyObject));
      }
    }

    public static void RegisterComponentsServerModule(Guid guid, string assemblyName, string assemblyObject)
    {
      if (!m_componentsModules.ContainsKey(guid))
      {
        m_componentsModules.Add(guid, new ModuleInfo(guid, assemblyName, assemblyObject));
      }
    }

    /// <summary>
    /// Register module for client.
    /// </summary>
    /// <param name="guid">Module guid.</param>
    /// <param name="assemblyName">Assmbly name.</param>
    /// <param name="assemblyObject">Object name.</param>
    public static void RegisterClientModule(Guid guid, string assemblyName, string assemblyObject)
    {
      if (!m_clientModules.ContainsKey(guid))
      {
        m_clientModules.Add(guid, new ModuleInfo(guid, assemblyName, assemblyObject));
      }
    }

    /// <summary>
    /// Adds without any duplicate check, so the same object can appear twice.
    /// </summary>
    public static void RegisterLoadedModule(object assembly)
    {
      m_loadedModules.Add(assembly);
    }

    /// <summary>
    /// Builds a new list on each call, so editing it does not change the registry; the ModuleInfo
    /// objects themselves are shared.
    /// </summary>
    public static List<ModuleInfo> GetWtServerModules { get { return new List<ModuleInfo>(m_serverModules.Values); } }

    public static List<ModuleInfo> GetProjectServerModules { get { return new List<ModuleInfo>(m_projectServerModules.Values); } }

    public static List<ModuleInfo> GetComponentsModules { get { return new List<ModuleInfo>(m_componentsModules.Values); } }

    public static List<ModuleInfo> GetClientModules { get { return new List<ModuleInfo>(m_clientModules.Values); } }

    /// <summary>
    /// Returns the list itself, so callers can modify the registry through it.
    /// </summary>
    public static List<object> GetLoadedModules { get { return m_loadedModules; } }

    #endregion
  }
}
