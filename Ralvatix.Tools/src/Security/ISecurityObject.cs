/*
 * Object carrying security settings: its collection, its child types, a reset of child settings
 * and a ProtectionChanged event.
 */
using System;
using System.Security.Principal;

namespace Ralvatix.Tools.Security
{
    public interface ISecurityObject
    {
        SecurityObjectCollection SecurityObjects { get; set; }

        bool ShowUnallowedMessage { get; set; }

        Type[] GetChildTypes();
        void ResetChildSecurityObjects();

        event EventHandler ProtectionChanged;

        bool IsProtected { get; }
    }
}
