/*
 * Stores custom objects keyed by Guid in a project item's storage. It can load them, save them
 * with default or custom serialization, read their raw bytes, remove a stream, and compact the
 * storage.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;


namespace Ralvatix.ObjectModel.ProjectManaging
{
  /// <summary>
  /// Interface for project items's persistence service
  /// </summary>
  public interface IProjectItemPersistenceService
  {
    Type ProjectItemPersistenceType
    {
      get;
    }

    bool CompactStorage();

    byte[] GetRawCustomObjectData(Guid id);

    object LoadCustomObject( Guid id );
    void SaveCustomObject( Guid id, object target );
    void SaveCustomObjectWithCustomSerialize(Guid id, ICustomSerializable target);
    void RemoveCustomObjectStream(Guid id);
  }
}
