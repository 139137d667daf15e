/*
 * Lets the user pick a dictionary file in a standard open or save dialog and returns an open
 * stream on it together with the chosen filter entry. Both dialogs start in a folder built from
 * the host's global settings path, "Dictionaries" and the current language. On cancel or an open
 * failure, the methods return false with a null stream and filter index -1, and only failures are
 * logged. The caller owns any returned stream and must dispose it.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.Design
{
    class DictionaryHelper
    {
        public static bool OpenDictionaryStream(string filter, out Stream stream, out int filterIndex)
        {
            using (OpenFileDialog openFileDlg = new OpenFileDialog())
            {
                openFileDlg.Filter = filter;
                // FilterIndex is one-based, so 1 preselects the first description|pattern pair;
                // the index read back tells the caller which format was picked, e.g. 2 for the
                // second pair.
                openFileDlg.FilterIndex = 1;
                // RestoreDirectory puts the process's current directory back when the dialog
                // closes, so browsing doesn't shift relative paths elsewhere.
                openFileDlg.RestoreDirectory = true;
                openFileDlg.InitialDirectory = PathUtilities.Combine(
                    HostConfiguration.Instance.GlobalSettingsPath,
                    "Dictionaries",
                    HostConfiguration.Instance.Language);
                if (openFileDlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        stream = new FileStream(openFileDlg.FileName,
                            FileMode.Open, FileAccess.Read);
                        filterIndex = openFileDlg.FilterIndex;
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Out parameters must be assigned on every path, so the catch sets both
                        // before returning.
                        stream = null;
                        filterIndex = -1;
                        Log.TraceException(AlarmServiceLog.Trace, System.Diagnostics.TraceEventType.Information, ex, null, true);

                        return false;
                    }
                }
                else
                {
                    stream = null;
                    // -1 can't be a real selection because filter indices start at 1.
                    filterIndex = -1;
                    return false;
                }
            }
        }

        public static bool SaveDictionaryStream(string filter, out Stream stream, out int filterIndex)
        {
            using (SaveFileDialog saveFileDlg = new SaveFileDialog())
            {
                saveFileDlg.Filter = filter;
                saveFileDlg.FilterIndex = 1;
                saveFileDlg.RestoreDirectory = true;
                saveFileDlg.InitialDirectory = PathUtilities.Combine(
                    HostConfiguration.Instance.GlobalSettingsPath,
                    "Dictionaries",
                    HostConfiguration.Instance.Language);
                if (saveFileDlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // FileMode.Create truncates an existing file, so picking an existing
                        // dictionary overwrites it.
                        stream = new FileStream(saveFileDlg.FileName,
                            FileMode.Create, FileAccess.Write);
                        filterIndex = saveFileDlg.FilterIndex;
                        return true;
                    }
                    catch (Exception ex)
                    {
                        stream = null;
                        filterIndex = -1;
                        Log.TraceException(AlarmServiceLog.Trace, System.Diagnostics.TraceEventType.Information, ex, null, true);

                        return false;
                    }
                }
                else
                {
                    stream = null;
                    filterIndex = -1;
                    return false;
                }
            }
        }
    }
}
