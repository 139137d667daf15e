/*
 * Typed collection of FolderPublishOptions whose only additions are the texts, taken from the
 * Strings resources, for default-item changes, additions, changes, removals and clearing.
 */
using System;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Collections;

namespace Ralvatix.Reporting.Core.Publishing
{
[Serializable]
public sealed class FolderPublishOptionsCollection : NamedImmutableItemsCollection<FolderPublishOptions>
{
#region Overrides of NamedImmutableItemsCollection<FolderPublishOptions>

/// <summary>
/// Each override returns one fixed Strings resource and holds no state.
/// </summary>
protected override string DefaultItemChangedString
{
get { return Strings.DefaultFolderPublishOptionsChanged; }
}

protected override string ItemAddedString
{
get { return Strings.FolderPublishOptionsAdded; }
}

protected override string ItemChangedString
{
get { return Strings.FolderPublishOptionsChanged; }
}

protected override string ItemRemovedString
{
get { return Strings.FolderPublishOptionsRemoved; }
}

protected override string ItemsClearedString
{
get { return Strings.FolderPublishOptionCleared; }
}

#endregion
}
}
