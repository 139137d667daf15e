/*
 * Stores a form's binding settings in a configuration section: the form id, the per-control
 * settings collection, window size, location and state, and the active tab id. Every value
 * property reads its attribute through the base indexer and substitutes a default when the
 * attribute is absent.
 */
using System;
using Ralvatix.Tools.HostFramework;
using System.Configuration;
using System.Windows.Forms;
using System.Drawing;

namespace Ralvatix.ObjectModel.Binding.Settings
{
  public class ObjectBindingFormConfigurationSection : ConfigurationSectionWithCachedProperties
  {
    public ObjectBindingFormConfigurationSection()
    {
      // MachineToLocalUser lets the section be defined at any level down to the local user
      // configuration file, so these settings can be kept per user.
      base.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
    }

    [ConfigurationProperty("formId")]
    public Guid FormId 
    {
      get 
      {
        // When an attribute is absent, Mono returns no default for it (the .NET Framework the
        // type's default value): here and below an absent value reads as that default.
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
      // Controls has no setter; entries are changed through the collection itself.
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
        // An absent size reads as Size.Empty, that is 0 by 0.
        return (Size)(this["windowSize"] ?? Size.Empty);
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
        // An absent location reads as Point.Empty, the origin.
        return (Point)(this["windowLocation"] ?? Point.Empty);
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
        // An absent window state reads as Normal.
        return (FormWindowState)(this["windowState"] ?? FormWindowState.Normal);
      }
      set
      {
        this["windowState"] = value;
      }
    }


    [ConfigurationProperty("activeTabID")]
    public Guid ActiveTabId
    {
      get
      {
        return (Guid)(this["activeTabID"] ?? Guid.Empty);
      }
      set
      {
        this["activeTabID"] = value;
      }
    }
  }
}
