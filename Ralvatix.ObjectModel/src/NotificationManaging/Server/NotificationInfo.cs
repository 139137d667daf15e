/*
 * Captures a notification's name, runtime type and enabled flag as a serializable value that can
 * be compared and hashed without holding the notification itself. Name and type are fixed at
 * construction; only Enabled can change afterwards.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationManaging.Server {

  [Serializable]
  public struct NotificationInfo : IEquatable<NotificationInfo> { 
    /// <summary>
    /// Rejects a null notification through Constraints.CheckNotNull before reading it; the values
    /// are read once, so later changes to the notification do not show here.
    /// </summary>
    public NotificationInfo(INotification notification) {
      Constraints.CheckNotNull(notification, "notification");
      this.m_name = notification.Name;
      this.m_type = notification.GetType();
      this.m_enabled = notification.Enabled;
    }
    #region member data

    private readonly string m_name;
    private readonly Type m_type;
    private Boolean m_enabled;

    #endregion
    #region properties

    public string Name {
      get { return this.m_name; }
    }

    public Type NotificationType {
      get { return this.m_type; }
    }

    public Boolean Enabled {
      get { return this.m_enabled; }
      set {
        if (this.m_enabled != value)
          this.m_enabled = value;
      }
    }

    #endregion
    #region methods

    /// <summary>
    /// XOR of the three field hashes, with a null name or type counting as 0; Enabled is included,
    /// so toggling it changes both equality and the hash.
    /// </summary>
    public override int GetHashCode() {
      return (this.m_name != null ? this.m_name.GetHashCode() : 0) ^
             (this.m_type != null ? this.m_type.GetHashCode() : 0) ^
             this.m_enabled.GetHashCode();
    }

    public override bool Equals(object obj) {
      return obj is NotificationInfo && Equals((NotificationInfo)obj);
    }

    #endregion

    #region IEquatable<NotificationInfo>

    /// <summary>
    /// Name is compared with string.Equals, which is ordinal and case-sensitive, and two null names
    /// count as equal.
    /// </summary>
    public bool Equals(NotificationInfo other) {
      return string.Equals(Name, other.Name) &&
             object.Equals(NotificationType, other.NotificationType) &&
             object.Equals(Enabled, other.Enabled);
    }

    public static bool operator ==(NotificationInfo right, NotificationInfo left) {
      return right.Equals(left);
    } 

    public static bool operator !=(NotificationInfo right, NotificationInfo left) {
      return !right.Equals(left);
    }

    #endregion
  }
}
