using System.IO;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Opens topics of the program's help file (<see cref="HostConfiguration.HelpFile"/>); a topic
    /// name stands for the page "topic.htm". Without a help file nothing is shown.
    /// </summary>
    public static class HelpUtilities
    {
        private const string TopicExtension = ".htm";

        public static string GetHelpFileName()
        {
            string helpFile = HostConfiguration.Instance.HelpFile;
            if (string.IsNullOrEmpty(helpFile) || Path.IsPathRooted(helpFile))
                return helpFile;
            return Path.Combine(Path.GetDirectoryName(HostConfiguration.GetModuleName()), helpFile);
        }

        /// <summary>
        /// Address of an anchor within a topic.
        /// </summary>
        public static string MakeUrl(string topic, string anchor)
        {
            return topic + TopicExtension + "#" + anchor;
        }

        public static void ShowTopic(Control parent, string topic)
        {
            ShowTopicByUrl(parent, topic + TopicExtension);
        }

        /// <summary>
        /// Opens <paramref name="topic"/> of the given help file.
        /// </summary>
        public static void ShowTopic(Control parent, string helpFile, string topic)
        {
            if (HelpFileExists(helpFile))
                Help.ShowHelp(parent, helpFile, HelpNavigator.Topic, topic + TopicExtension);
        }

        public static void ShowTopicByUrl(Control parent, string url)
        {
            string helpFile = GetHelpFileName();
            if (HelpFileExists(helpFile))
                Help.ShowHelp(parent, helpFile, HelpNavigator.Topic, url);
        }

        public static void ShowIndex(Control parent)
        {
            string helpFile = GetHelpFileName();
            if (HelpFileExists(helpFile))
                Help.ShowHelpIndex(parent, helpFile);
        }

        public static void ShowContents(Control parent)
        {
            string helpFile = GetHelpFileName();
            if (HelpFileExists(helpFile))
                Help.ShowHelp(parent, helpFile, HelpNavigator.TableOfContents);
        }

        /// <summary>
        /// Lets F1 on <paramref name="control"/> open <paramref name="topic"/>; the provider is made
        /// when null.
        /// </summary>
        public static void InitHelpProvider(ref HelpProvider helpProvider, Control control, string topic)
        {
            if (helpProvider == null)
                helpProvider = new HelpProvider();
            helpProvider.HelpNamespace = GetHelpFileName();
            helpProvider.SetHelpNavigator(control, HelpNavigator.Topic);
            helpProvider.SetHelpKeyword(control, topic + TopicExtension);
            helpProvider.SetShowHelp(control, HelpFileExists(helpProvider.HelpNamespace));
        }

        private static bool HelpFileExists(string helpFile)
        {
            return !string.IsNullOrEmpty(helpFile) && File.Exists(helpFile);
        }
    }
}
