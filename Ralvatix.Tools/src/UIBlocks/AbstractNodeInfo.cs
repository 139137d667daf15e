/*
 * Carries the data for one node identified by a slash-separated path: a description, an icon, an
 * arbitrary tag, a default flag and a help topic, plus a display name taken from the path's last
 * segment. Values come in through the constructors or plain properties, and the properties do not
 * keep each other in step. The class is marked serializable, so binary serialization also needs
 * the runtime type of Tag to be serializable.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Drawing;
    using Ralvatix.Tools.Resources;

    [Serializable]
    public class AbstractNodeInfo
    {
        private string defaultName;
        private string description;
        private string path;
        private object tag;
        private bool isDefault;
        private Icon icon;
        private string helpTopic;

        /// <summary>
        /// Leaves every string, the icon and the tag null and IsDefault false; DefaultName is not
        /// derived here.
        /// </summary>
        public AbstractNodeInfo()
        {
        }

        public AbstractNodeInfo(string path, string description, Icon icon, object tag, bool isDefault) : this(path, description, icon, tag, isDefault, string.Empty)
        {
        }

        /// <summary>
        /// Path is required, and a null or empty help topic is stored as an empty string, so
        /// HelpTopic is never null after this constructor.
        /// </summary>
        public AbstractNodeInfo(string path, string description, Icon icon, object tag, bool isDefault, string helpTopic)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", Strings.ArgumentNull);
            }
            // The last piece of the split becomes DefaultName: "Shapes/Basic/Circle" gives
            // "Circle", a path with no slash is its own name, and a trailing slash as in "Shapes/"
            // gives an empty name.
            string[] nodePath = path.Split('/');
            defaultName = nodePath[nodePath.Length - 1];
            this.description = description;
            this.path = path;
            this.icon = icon;
            this.tag = tag;
            this.isDefault = isDefault;
            this.helpTopic = !string.IsNullOrEmpty(helpTopic) ? helpTopic : string.Empty;
        }

        public string HelpTopic
        {
            get { return helpTopic; }
            set { helpTopic = value; }
        }

        public string DefaultName
        {
            get
            {
                return defaultName;
            }
            set
            {
                defaultName = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Setting Path does not recompute DefaultName, so the two can disagree after construction.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        public Icon Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
            }
        }

        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
            }
        }
    }
}
