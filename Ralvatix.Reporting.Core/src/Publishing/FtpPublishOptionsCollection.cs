/*
 * Specializes the named-item collection base for FTP publish options, supplying the localized
 * messages it reports when the default changes or items are added, changed, removed or cleared.
 */
using System;

using Ralvatix.Tools.Collections;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.Publishing
{
  /// <summary>
  /// Represents collection of FTP publish options
  /// </summary>
  [Serializable]
  public sealed class FtpPublishOptionsCollection : NamedImmutableItemsCollection<FtpPublishOptions>
  {
    /// <summary>
    /// Message text for a change of default item; each override below returns one resource string.
    /// </summary>
    protected override string DefaultItemChangedString
    {
      get
      {
        return Strings.DefaultFtpPublishOptionsChanged;
      }
    }

    protected override string ItemAddedString
    {
      get
      {
        return Strings.FtpPublishOptionsAdded;
      }
    }

    protected override string ItemChangedString
    {
      get
      {
        return Strings.FtpPublishOptionsChanged;
      }
    }

    protected override string ItemRemovedString
    {
      get
      {
        return Strings.FtpPublishOptionsRemoved;
      }
    }

    protected override string ItemsClearedString
    {
      get
      {
        return Strings.FtpPublishOptionCleared;
      }
    }
  }
}
