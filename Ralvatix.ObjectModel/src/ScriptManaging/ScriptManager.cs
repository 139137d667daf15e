using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScriptManaging
{
  /// <summary>
  /// Contains scripts for some object (a part of objects structure, or component).
  /// </summary>
  [Serializable]
  public class ScriptManager : ProjectItemBoundObject, ICustomSerializable
  {
    #region Constants

    /// <summary>
    /// The class version.
    /// </summary>
    private const int Version = 1;

    #endregion

    #region Fields

    /// <summary>
    /// Untyped list read by the serialization constructor; its items are moved into
    /// m_scriptDescriptorList on first access to ScriptDescriptorList, then it is set to null.
    /// </summary>
    private IList m_scriptDescriptorListForDeserialization;
    /// <summary>
    /// Holds both project and library scripts. Only the non-library ones are written out when
    /// saving.
    /// </summary>
    private IList<ScriptDescriptor> m_scriptDescriptorList = new List<ScriptDescriptor>();
    /// <summary>
    /// Null until Initialize runs (or a clone is built). ScriptDescriptors returns null before
    /// that.
    /// </summary>
    private ScriptDescriptorCollection m_scriptDescriptors;
    /// <summary>
    /// Argument settings read by the serialization constructor. OnProjectAssigned applies them once
    /// and then clears the field.
    /// </summary>
    private IList<ArgumentsDeserializationInfo> m_argumentsInfoDeserializationArray;

    #endregion

    #region Events

    /// <summary>
    /// Occurs when an item changes in the <see cref="ScriptManager"/>'s collection of <see cref="ScriptDescriptor"/>s.
    /// </summary>
    [Browsable(false)]
    public event CollectionChangeEventHandler ScriptDescriptorsChanged;

    #endregion

    #region Constructor

    /// <summary>
    /// Creates an instance of the ScriptManager object.
    /// </summary>
    public ScriptManager()
    {}

    /// <summary>
    /// Creates an instance of this class, initializing it with the SerializationInfo object.
    /// </summary>
    /// <param name="info">SerializationInfo containing this instance serialized data.</param>
    /// <param name="context">Provides the destination for this instance serialization.</param>
    protected ScriptManager(
      SerializationInfo info,
      StreamingContext context)
      : base(info, context)
    {
      Constraints.CheckNotNull(info, nameof(info));

      // Each key is optional, so data that lacks a key still loads and keeps the field's default.
      if (SerializationUtilities.IsValueExists(nameof(ScriptDescriptorList), info))
      {
        m_scriptDescriptorListForDeserialization =
          (IList) info.GetValue(nameof(ScriptDescriptorList), typeof (IList));
      }

      // The typed entry replaces the empty list from the field initializer. If the untyped entry
      // is also present, its items are appended later by EnsureListIsFilled.
      if (SerializationUtilities.IsValueExists(nameof(ScriptDescriptorList) + "Typed", info))
      {
        m_scriptDescriptorList =
          (IList<ScriptDescriptor>) info.GetValue(nameof(ScriptDescriptorList) + "Typed",
            typeof (IList<ScriptDescriptor>));
      }

      if (SerializationUtilities.IsValueExists("ArgumentsDeserializationInfoList", info))
      {
        m_argumentsInfoDeserializationArray =
          (IList<ArgumentsDeserializationInfo>) info.GetValue("ArgumentsDeserializationInfoList",
            typeof (IList<ArgumentsDeserializationInfo>));
      }
    }

    /// <summary>
    /// Creates an instance of this class, initializing it with the deserializer object.
    /// </summary>
    /// <param name="deserializer">Custom deserializer instance.</param>
    public ScriptManager(ICustomDeserializer deserializer)
      : base(deserializer)
    {
      // The version is read before the collection. Serialize writes it in the same order.
      int version = deserializer.ReadInt32();
      Constraints.CheckVersion(version, Version);

      m_scriptDescriptorList = new List<ScriptDescriptor>();
      CustomSerializerHelper.ReadCollection(deserializer, m_scriptDescriptorList);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets a typed collection of script descriptors.
    /// </summary>
    public ScriptDescriptorCollection ScriptDescriptors
    {
      get { return m_scriptDescriptors; }
    }

    /// <summary>
    /// Gets the script descriptors.
    /// Is used internally, do not remove public.
    /// </summary>
    protected internal IList<ScriptDescriptor> ScriptDescriptorList
    {
      get
      {
        // Deferred merge of the untyped list read by the serialization constructor. Every read
        // through this property sees the merged list.
        EnsureListIsFilled();
        return m_scriptDescriptorList;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    ///   Performs load from <see cref="ICustomDeserializer" />
    /// </summary>
    /// <param name="deserializer"> </param>
    /// <returns> </returns>
    public static object Load(ICustomDeserializer deserializer)
    {
      return new ScriptManager(deserializer);
    }

    /// <summary>
    /// Creates a new object of this type as a clone with the <see cref="ScriptManager"/> state.
    /// </summary>
    /// <returns>A cloned object instance.</returns>
    protected internal virtual ScriptManager CloneWithContext(CloneContext context)
    {
      // The base clone shares this instance's list, collection and event handlers. Each of these
      // is replaced below, so the clone never changes the original.
      ScriptManager clone = (ScriptManager) base.Clone();
      clone.m_scriptDescriptorListForDeserialization = null;

      clone.m_scriptDescriptorList = new List<ScriptDescriptor>(ScriptDescriptorList.Count);
      for (int i = 0; i < ScriptDescriptorList.Count; i++)
      {
        // Each descriptor is cloned with the same context, so nested clones see why they are being
        // copied.
        clone.ScriptDescriptorList.Add(ScriptDescriptorList[i].CloneWithContext(context));
      }

      clone.m_scriptDescriptors = new ScriptDescriptorCollection(clone, clone.ScriptDescriptorList);
      // Handlers subscribed to the original must not be raised by changes to the clone.
      clone.ScriptDescriptorsChanged = null;

      return clone;
    }

    /// <summary>
    /// Adds all library scripts.
    /// Is used only internally.
    /// </summary>
    /// <param name="libraryPart">The ScriptManager with library scripts.</param>
    internal void AssignLibraryPart(ScriptManager libraryPart)
    {
      // Each time a library script is removed, the scan starts again from index 0. This avoids
      // skipping the element that shifts into the removed slot.
      bool found;

      //делаем это до победного 
      do
      {
        found = false;

        //удаляем все библиотечные сценарии 
        for (int i = 0; i < ScriptDescriptorList.Count; i++)
        {
          if (ScriptDescriptorList[i].IsLibrary)
          {
            // Unregistered before removal, while the descriptor is still in the list. The flags
            // differ from the ones OnScriptDescriptorsChanged uses.
            Owner.UnregisterChild(ScriptDescriptorList[i], false, true);
            ScriptDescriptorList.RemoveAt(i);
            found = true;
            break;
          }
        }
      } while (found);

      // A null libraryPart only strips the library scripts. Nothing is merged in.
      if (libraryPart != null)
      {
        ScriptDescriptorCollection libraryScripts = libraryPart.ScriptDescriptors;
        foreach (ScriptDescriptor libraryScript in libraryScripts)
        {
          bool exists = false;
          foreach (ScriptDescriptor script in ScriptDescriptorList)
          {
            // A library script is skipped when a project script already has its name, so the
            // project script wins. Names are compared case-sensitively. A script with a null name
            // throws here.
            if (script.Name.Equals(libraryScript.Name))
            {
              exists = true;
              break;
            }
          }

          if (!exists)
          {
            // Clones are added, so the library part never shares descriptors with this manager.
            ScriptDescriptor scriptClone = libraryScript.CloneWithContext(CloneContext.AssignLibraryPart);
            // The list is changed directly and bypasses the collection. Because of that,
            // OnScriptDescriptorsChanging's read-only check and the change event do not run.
            ScriptDescriptorList.Add(scriptClone);
            Owner.RegisterChild(scriptClone);
          }
        }
      }
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Searches for the script descriptor by its name.
    /// </summary>
    /// <param name="name">The script descriptor name to look.</param>
    /// <returns>The script index if found, otherwise = -1.</returns>
    protected int GetScriptDescriptorIndexByName(string name)
    {
      // Returns the first match. Duplicate names after it are never found.
      for (int i = 0; i < ScriptDescriptorList.Count; i++)
      {
        if (ScriptDescriptorList[i].Name.Equals(name))
        {
          return i;
        }
      }

      return -1;
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Converst object to library object.
    /// Is used only internally.
    /// </summary>
    internal void ConvertToLibraryObject(ScriptManager prototype, IProjectItem targetProjectItem)
    {
      //Convert scripts.
      for (int i = 0; i < ScriptDescriptorList.Count; i++)
      {
        // Pairs scripts by index, so prototype must hold at least as many scripts in the same
        // order. Otherwise the indexer throws.
        ScriptDescriptors[i].ConvertToLibraryObject(prototype.ScriptDescriptors[i], targetProjectItem);
      }
    }

    /// <summary>
    /// Changes IsLibrary property of produced objects.
    /// </summary>
    internal void ChangeIsLibrary(bool isLibrary)
    {
      foreach (ScriptDescriptor script in ScriptDescriptorList)
      {
        script.ChangeIsLibrary(isLibrary);
      }
    }

    /// <summary>
    /// Applies the argument settings restored on deserialization to the scripts.
    /// </summary>
    internal void OnProjectAssigned()
    {
      // The settings are applied at most once. Later calls do nothing.
      if (m_argumentsInfoDeserializationArray != null)
      {
        ApplyArgumentsList(m_argumentsInfoDeserializationArray);
        m_argumentsInfoDeserializationArray = null;
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Creates a new object of this type as a clone with the <see cref="ScriptManager"/> state.
    /// </summary>
    /// <returns>A cloned object instance.</returns>
    public override object Clone()
    {
      return CloneWithContext(CloneContext.Empty);
    }

    /// <summary>
    ///   Populates a <see cref="SerializationInfo" /> object with the data required to serialize the target object.
    /// </summary>
    /// <param name="info">The <see cref="SerializationInfo" /> to populate.</param>
    /// <param name="context">The destination (see <see cref="StreamingContext" />) for this serialization.</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);

      // Only the typed key is written, so a reload never fills the untyped list.
      info.AddValue(nameof(ScriptDescriptorList) + "Typed", CreateScriptDescriptorListForSerialization());
    }

    /// <summary>
    ///   Serializes the object into <see cref="ICustomSerializer" /> object.
    /// </summary>
    /// <param name="serializer">Custom serializer object.</param>
    public virtual void Serialize(ICustomSerializer serializer)
    {
      serializer.Write(Version);
      CustomSerializerHelper.WriteCollection(serializer, CreateScriptDescriptorListForSerialization());
    }

    /// <summary>
    ///   Not supported; the object is restored by the deserializing constructor.
    /// </summary>
    /// <param name="deserializer">Custom deserializer object.</param>
    public void Deserialize(ICustomDeserializer deserializer)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region Event invocation

    /// <summary>
    /// Event invocator.
    /// </summary>
    protected internal virtual void OnScriptDescriptorsChanging(ScriptDescriptor item, CollectionChangeAction action)
    {
      // Library scripts are read-only. The exception cancels any add or remove of one made through
      // the collection.
      if (item.IsLibrary)
      {
        throw new InvalidOperationException(Strings.Library_read_only);
      }
    }

    /// <summary>
    /// Event invocator.
    /// </summary>
    protected internal virtual void OnScriptDescriptorsChanged(ProjectItemBoundObject item, CollectionChangeAction action)
    {
      // Ownership registration follows the collection change, so the owner tracks exactly the
      // scripts in the list.
      if (action == CollectionChangeAction.Add)
      {
        Owner.RegisterChild(item);
      }
      else if (action == CollectionChangeAction.Remove)
      {
        Owner.UnregisterChild(item, true);
      }

      IsDirty = true;

      CollectionChangeEventHandler handler = ScriptDescriptorsChanged;
      if (handler != null)
      {
        handler(this, new CollectionChangeEventArgs(action, item));
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Инициализирует коллекцию сценариев и регистрирует сценарии у владельца.
    /// </summary>
    internal void Initialize()
    {
      // Must run after deserialization and before ScriptDescriptors is used, because it creates
      // the collection and registers every current script with the owner.
      m_scriptDescriptors = new ScriptDescriptorCollection(this, ScriptDescriptorList);

      //регистрирует все сценарии
      foreach (ScriptDescriptor item in ScriptDescriptorList)
      {
        Owner.RegisterChild(item);
      }
    }

    private IList<ScriptDescriptor> CreateScriptDescriptorListForSerialization()
    {
      List<ScriptDescriptor> result = new List<ScriptDescriptor>(ScriptDescriptorList.Count);
      foreach (ScriptDescriptor scriptDescriptor in ScriptDescriptorList)
      {
        // Library scripts are left out because AssignLibraryPart supplies them again.
        if (!scriptDescriptor.IsLibrary)
        {
          result.Add(scriptDescriptor);
        }
      }

      return result;
    }

    /// <summary>
    /// Ensures that the <see cref="m_scriptDescriptorList"/> has been filled.
    /// </summary>
    private void EnsureListIsFilled()
    {
      if (m_scriptDescriptorListForDeserialization != null)
      {
        for (int i = 0; i < m_scriptDescriptorListForDeserialization.Count; i++)
        {
          m_scriptDescriptorList.Add((ScriptDescriptor) m_scriptDescriptorListForDeserialization[i]);
        }

        m_scriptDescriptorListForDeserialization = null;
      }
    }

    private void ApplyArgumentsList(IEnumerable<ArgumentsDeserializationInfo> list)
    {
      if (list == null)
      {
        return;
      }

      foreach (ArgumentsDeserializationInfo info in list)
      {
        // Reads the field directly rather than the property, so it runs without the deferred
        // merge.
        foreach (ScriptDescriptor script in m_scriptDescriptorList)
        {
          //Если имена сценариев совпадают, то можно попытаться вставить аргументы.
          if (String.Equals(script.Name, info.Name))
          {
            info.RestoreArguments(script);
          }
        }
      }
    }

    #endregion

    #region Deserialization helper

    /// <summary>
    /// Only ever deserialized here. It keeps argument settings matched by script name and argument
    /// Id.
    /// </summary>
    [Serializable]
    private class ArgumentsDeserializationInfo
    {
      #region Readonly & Static Fields

      private readonly string m_name;
      private readonly Guid[] m_argumentIds;
      private readonly bool[] m_isStartScripts;
      private readonly ObjectBinder[] m_binders;

      #endregion

      #region Constructors

      public ArgumentsDeserializationInfo(ScriptDescriptor script)
      {
        m_name = script.Name;
        // The three arrays are parallel, with index i describing the same argument.
        m_argumentIds = new Guid[script.ScriptModule.ArgumentEngine.Arguments.Count];
        m_isStartScripts = new bool[script.ScriptModule.ArgumentEngine.Arguments.Count];
        m_binders = new ObjectBinder[script.ScriptModule.ArgumentEngine.Arguments.Count];

        for (int i = 0; i < script.ScriptModule.ArgumentEngine.Arguments.Count; i++)
        {
          Argument current = script.ScriptModule.ArgumentEngine.Arguments[i];
          m_argumentIds[i] = current.Id;
          m_isStartScripts[i] = current.IsStartScript;
          m_binders[i] = current.ObjectBinder;
        }
      }

      #endregion

      #region Properties

      public string Name
      {
        get { return m_name; }
      }

      #endregion

      #region Public методы

      public void RestoreArguments(IArgumentHolder script)
      {
        // Arguments with no matching Id keep their current settings. Saved Ids that no longer
        // exist are ignored.
        for (int i = 0; i < script.ScriptModule.ArgumentEngine.Arguments.Count; i++)
        {
          for (int j = 0; j < m_argumentIds.Length; j++)
          {
            if (script.ScriptModule.ArgumentEngine.Arguments[i].Id.Equals(m_argumentIds[j]))
            {
              ArgumentBuilder builder = new ArgumentBuilder(script.ScriptModule.ArgumentEngine.Arguments[i])
              {
                ObjectBinder = m_binders[j],
                IsStartScript = m_isStartScripts[j]
              };

              // Arguments are rebuilt through a builder and replaced in place, rather than changed
              // directly.
              script.ScriptModule.ArgumentEngine.Arguments[i] = builder.ToArgument();
              break;
            }
          }
        }
      }

      #endregion
    }

    #endregion
  }
}
