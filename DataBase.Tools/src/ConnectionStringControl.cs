/*
 * Hosts a wizard page that lets the user pick a database system from a drop-down and edit its
 * connection string in a child page built for that system. On Load, the list is filled from the
 * callback's DMS info, filtered by what DMSFactories supports and, if given, by AppSupportedDms.
 * Each selection change tears down the current child page, builds a new one through the system's
 * factory and docks it in the panel. DMSName, ConnectionString, AppSupportedDms and SetCallback
 * must be set before Load runs, since Load reads them. After loading, edits in the child page are
 * passed on through SetDirtyEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace DataBase.Tools
{
  internal partial class ConnectionStringControl : UserControl, IWizardPage
  {
    public ConnectionStringControl()
    {
      InitializeComponent();
    }

    public string DMSName
    {
      get
      {
        return m_dmsName;
      }
      set
      {
        // An empty or unsupported name is stored as null, so Load falls back to the first listed
        // entry.
        m_dmsName = (!String.IsNullOrEmpty(value) && DMSFactories.IsSupported(value)) ? value : null;
      }
    }

    public string ConnectionString 
    {
      get
      {
        // While a child page exists, its value is read and cached, so the field keeps the last
        // value after the page is replaced.
        if (m_page != null)
        {
          m_connectionString = ((IConnectionString)m_page).ConnectionString;
        }
        return m_connectionString;
      }
      set
      {
        m_connectionString = value; 
      }
    }

    public string[] AppSupportedDms
    {
      set {
        m_appSupportedDms = value;
      }
    }
    #region IWizardPage Members

    public Control Control
    {
      get { return this; }
    }

    public event SetDirtyDelegate SetDirtyEvent;

    public bool Verify(WizardAction action)
    {
      // With no child page yet there is nothing to check, so the step passes.
      return m_page == null || m_page.Verify(action);
    }

    #endregion

    #region public methods

    public void SetCallback(IConnectionStringCallback callback)
    {
      m_callback = callback;
    }

    #endregion

    #region private methods

    private void SetDirty()
    {
      if (SetDirtyEvent != null)
      {
        SetDirtyEvent();
      }
    }

    #region event handler method
    
    private void ConnectionStringControl_Load(object sender, EventArgs e)
    {
      try
      {
        // Keeps the selection handler from clearing the preset connection string or raising dirty
        // while the initial selection is made.
        m_loaded = false;
        List<DMSInfo> dmsinfos = m_callback.GetDMSInfo();
        _cmbProviderName.Items.Clear();
        m_dmsInfo = new Dictionary<string, DMSInfo>();
        foreach (DMSInfo info in dmsinfos)
        {
          if (DMSFactories.IsSupported(info.DMSName))
          {
            if (m_appSupportedDms != null)
            {
              foreach (String dms in m_appSupportedDms)
              {
                if (dms == info.DMSName)
                {
                  _cmbProviderName.Items.Add(info.VisibleName);
                  // Visible names act as keys, so two entries with the same visible name, or a
                  // repeated name in AppSupportedDms, make Add throw.
                  m_dmsInfo.Add(info.VisibleName, info);
                }
              }
            }
            else
            {
              _cmbProviderName.Items.Add(info.VisibleName);
              m_dmsInfo.Add(info.VisibleName, info);        
            }
          }
        }

        if (_cmbProviderName.Items.Count > 0)
        {
          if (String.IsNullOrEmpty(m_dmsName))
          {
            // Setting the index fires the selection handler while m_dmsName is still empty, so the
            // first child page is built here.
            _cmbProviderName.SelectedIndex = 0;
            string name = (string) _cmbProviderName.Items[0];
            m_dmsName = m_dmsInfo[name].DMSName;
          }
          else
          {
            // Selects the entry whose DMSName matches the preset; for example, with entries A and
            // B and a preset equal to B's DMSName, index 1 is chosen.
            for (int i = 0; i < _cmbProviderName.Items.Count; i++)
            {
              string name = (string)_cmbProviderName.Items[i];
              DMSInfo info = m_dmsInfo[name];
              if (info.DMSName == m_dmsName)
              {
                _cmbProviderName.SelectedIndex = i;
                break;
              }
            }
            if (_cmbProviderName.SelectedIndex < 0)
            {
              _cmbProviderName.SelectedIndex = 0;
            }
          }
        }
        // With only one choice there is nothing to switch to, so the box is disabled.
        _cmbProviderName.Enabled = _cmbProviderName.Items.Count > 1;
      }
      finally
      {
        m_loaded = true;
      }

    }

    private void _cmbProviderName_SelectedIndexChanged(object sender, EventArgs e)
    {
      string name = (string) _cmbProviderName.SelectedItem;
      DMSInfo info = m_dmsInfo[name];
      if (info != null)
      {
        // Rebuilds only when the system actually changes, or on the first selection when no page
        // exists yet.
        if (info.DMSName != m_dmsName || m_page == null)
        {
          if (m_page != null)
          {
            // Unsubscribes and disposes the old page and its children before dropping it, so it no
            // longer raises dirty events.
            m_page.SetDirtyEvent -= new SetDirtyDelegate(SetDirty);
            while (m_page.Control.Controls.Count > 0)
            {
              m_page.Control.Controls[0].Dispose();
            }
            m_page.Control.Controls.Clear();
            m_page.Control.Dispose();
            m_page = null;
          }
          m_dmsName = info.DMSName;
          IDMSFactory factory = DMSFactories.GetFactory(m_dmsName);
          m_page = factory.CreateConnectionStringControl(m_callback.CreateControlCallback(m_dmsName));
          m_page.SetDirtyEvent += new SetDirtyDelegate(SetDirty);
          // A string written for one system does not carry over to another, so a user switch
          // starts empty, while the preset string is kept during Load.
          if (m_loaded)
          {
            m_connectionString = String.Empty;
          }
          ((IConnectionString)m_page).ConnectionString = m_connectionString;
          
          if (m_page != null)
          {
            _panel.Controls.Add(m_page.Control);
            m_page.Control.Dock = DockStyle.Fill;
          }
          
          if (m_loaded)
          {
            SetDirty();
          }
        }
      }
    }

    #endregion

    #endregion private methods

    #region fields

    private bool m_loaded;
    private string m_dmsName;
    private string m_connectionString;
    private IConnectionStringCallback m_callback;
    private IWizardPage m_page;
    private Dictionary<string, DMSInfo> m_dmsInfo;
    private string[] m_appSupportedDms;
    #endregion
  }
}
