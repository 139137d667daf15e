/*
 * Holds an immutable, serializable set of settings for publishing to a folder: name, target
 * folder, file name template, login and password, export type, free-space percentage and page
 * settings. Both constructors reject a null or empty name or name template and fill every field
 * once. When no page settings are given, the value from PrintHelper.CreatePageSettings is used
 * instead. Through INamed the name can be read but not changed.
 */
using System;
using System.Drawing.Printing;
using Ralvatix.Tools;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Publishing
{
[Serializable]
public sealed class FolderPublishOptions : INamed
{
/// <summary>
/// A null pageSettings argument is replaced by the value from PrintHelper.CreatePageSettings.
/// Folder, login and password are not checked and may be null or empty.
/// </summary>
public FolderPublishOptions(string name, string folder, string nameTemplate, string login, string password,
ExportType exportType, int freeSpacePersent, PageSettings pageSettings)
{
Constraints.CheckNotNullOrEmpty(name, "name");
Constraints.CheckNotNullOrEmpty(nameTemplate, "nameTemplate");

m_name = name;
m_folder = folder;
m_nameTemplate = nameTemplate;
m_login = login;
m_password = password;
m_exportType = exportType;
m_freeSpacePersent = freeSpacePersent;
m_pageSettings = pageSettings ?? PrintHelper.CreatePageSettings();
}

/// <summary>
/// Same checks and assignments as the other constructor, except that page settings always come from
/// PrintHelper.CreatePageSettings.
/// </summary>
public FolderPublishOptions(string name, string folder, string nameTemplate, string login, string password,
ExportType exportType, int freeSpacePersent)
{
Constraints.CheckNotNullOrEmpty(name, "name");
Constraints.CheckNotNullOrEmpty(nameTemplate, "nameTemplate");

m_name = name;
m_folder = folder;
m_nameTemplate = nameTemplate;
m_login = login;
m_password = password;
m_exportType = exportType;
m_freeSpacePersent = freeSpacePersent;
m_pageSettings = PrintHelper.CreatePageSettings();
}

public string Name
{
get { return m_name; }
}

public string Folder
{
get { return m_folder; }
}

public string NameTemplate
{
get { return m_nameTemplate; }
}

public string Login
{
get { return m_login; }
}

public string Password
{
get { return m_password; }
}

public ExportType ExportType
{
get { return m_exportType; }
}

public int FreeSpacePersent
{
get { return m_freeSpacePersent; }
}

public PageSettings PageSettings
{
get { return m_pageSettings; }
}

#region Implementation of INamed

string INamed.Name
{
get { return Name; }
// Renaming through INamed throws because the name is fixed at construction.
set { throw new NotSupportedException(); }
}

public string FullName
{
get { return Name; }
}

public bool IsVisibleName
{
get { return true; }
}

#endregion

/// <summary>
/// All fields are readonly and set only in the constructors, so an instance never changes after
/// creation.
/// </summary>
private readonly string m_name;
private readonly string m_folder;
private readonly string m_nameTemplate;
private readonly string m_login;
private readonly string m_password;
private readonly ExportType m_exportType;
private readonly int m_freeSpacePersent;
private readonly PageSettings m_pageSettings;
}
}
