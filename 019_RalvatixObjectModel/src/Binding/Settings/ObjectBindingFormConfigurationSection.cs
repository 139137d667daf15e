using System;
using Ralvatix.Tools.HostFramework;
using System.Configuration;
using System.Windows.Forms;
using System.Drawing;

namespace Ralvatix.ObjectModel.Binding.Settings
{
  /// <summary>
  /// Per-form layout settings: window size, location and state, active tab and per-control entries.
  /// </summary>
  public class ObjectBindingFormConfigurationSection : ConfigurationSectionWithCachedProperties
  {
    public ObjectBindingFormConfigurationSection()
    {
      // MachineToLocalUser lets this section be stored in the per-user local configuration, so
      // each user keeps their own layout.
      base.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
    }

    [ConfigurationProperty("formId")]
    public Guid FormId 
    {
      get 
      {
        // When the attribute is absent, Mono returns no default for it (the .NET Framework an
        // empty Guid): an absent id reads as empty.
        return (Guid)(this["formId"] ?? Guid.Empty);
      }
      set
      {
        this["formId"] = value;
      }
    }

    
    [ConfigurationProperty("controls")]
    public ObjectBindingControlConfigurationElementCollection Controls
    {
      get 
      {
        return (ObjectBindingControlConfigurationElementCollection)this["controls"];
      }
    }


    [ConfigurationProperty("windowSize")]
    public Size WindowSize
    {
      get
      {
        return (Size)this["windowSize"];
      }
      set
      {
        this["windowSize"] = value;
      }
    }


    [ConfigurationProperty("windowLocation")]
    public Point WindowLocation
    {
      get
      {
        return (Point)this["windowLocation"];
      }
      set
      {
        this["windowLocation"] = value;
      }
    }


    [ConfigurationProperty("windowState")]
    public FormWindowState WindowState
    {
      get
      {
        return (FormWindowState)this["windowState"];
      }
      set
      {
        this["windowState"] = value;
      }
    }


    /// <summary>
    /// The configuration key is spelled "activeTabID" and must stay so to read files already
    /// written.
    /// </summary>
    [ConfigurationProperty("activeTabID")]
    public Guid ActiveTabId
    {
      get
      {
        return (Guid)this["activeTabID"];
      }
      set
      {
        this["activeTabID"] = value;
      }
    }
  }
}
