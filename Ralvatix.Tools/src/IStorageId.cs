using System;

namespace Ralvatix.Tools
{
  /// <summary>
  /// Контракт определения Id хранилища данных.
  /// </summary>
  public interface IStorageId
  {
    /// <summary>
    /// Идентификатор хранилища
    /// </summary>
    System.Guid StorageId { get;  }
  }
}
