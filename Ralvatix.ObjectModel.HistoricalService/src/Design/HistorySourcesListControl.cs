/*
 * Shows history sources as rows of a details list view, one row per attribute location, with each
 * row's Tag holding a list of builders for the sources grouped there. Initialize validates and
 * stores the builder and settings-group lists, then builds the rows through UpdateHistorySources.
 * UpdateHistorySources reads those stored lists, so it needs Initialize to have run first, and it
 * passes the current Context to the grouping. Selection can be set by wildcard mask, by matching
 * builders, or cleared. Selection changes in the list view are reported through
 * SelectedHistorySourcesChanged, and SelectedHistorySources flattens the Tag lists of the selected
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Text.RegularExpressions;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
  internal partial class HistorySourcesListControl : UserControl, IHistorySourcesControl
  {
    #region Data Members

    IList<HistorySourceBuilder>              m_historySourceBuilders;
    IList<IHistorySettingsGroup>             m_historySettingsGroups;
    object                                   m_context;

    #endregion // Data Members
    
    #region Constructors and destructor

    public HistorySourcesListControl()
    {
      InitializeComponent();
    }

    #endregion // Constructors and destructor

    #region IHistorySourcesControl Members

    /// <summary>
    /// Write-only; a new value is used only at the next UpdateHistorySources call.
    /// </summary>
    public object Context
    {
      set { m_context = value; }
    }

    public event EventHandler SelectedHistorySourcesChanged;

    public IList<HistorySourceBuilder> SelectedHistorySources
    {
      // Builds a new list on each call by concatenating the Tag lists of the selected rows, so a
      // row grouping three sources adds three builders; it is empty when nothing is selected.
      get
      {
        List<HistorySourceBuilder>      selectedHistorySources = new List<HistorySourceBuilder>();

        foreach (ListViewItem item in m_listView.SelectedItems)
        {
          selectedHistorySources.AddRange((IList<HistorySourceBuilder>)item.Tag);
        }

        return selectedHistorySources;
      }
    }

    public void Initialize(IList<HistorySourceBuilder> historySourceBuilders, IList<IHistorySettingsGroup> historySettingsGroups)
    {
      if (historySourceBuilders == null)
      {
        throw new ArgumentNullException("historySourceBuilders");
      }
      if (historySettingsGroups == null)
      {
        throw new ArgumentNullException("historySettingsGroups");
      }

      m_historySourceBuilders                  = historySourceBuilders;
      m_historySettingsGroups                  = historySettingsGroups;

      UpdateHistorySources();
    }

    public void UpdateHistorySources()
    {
      // Rows are rebuilt from scratch, so any current selection is lost.
      m_listView.Items.Clear();

      List<IHistorySource>              historySources = new List<IHistorySource>(m_historySourceBuilders.Count);

      foreach (HistorySourceBuilder builder in m_historySourceBuilders)
      {
        historySources.Add(builder.CreateHistorySource());
      }

      // The grouping works on sources rather than builders, so each builder is first turned into a
      // source.
      HistorySourceGrouping             grouping = new HistorySourceGrouping(historySources, m_historySettingsGroups);

      IDictionary<AttributeLocationInfo, IList<IHistorySource>> groups = grouping.GroupHistorySourcesByAttribute(m_context);

      foreach (AttributeLocationInfo locationInfo in groups.Keys)
      {
        IList<IHistorySource>           groupHistorySources = groups[locationInfo];
        List<HistorySourceBuilder>      groupHistorySourceBuilders = new List<HistorySourceBuilder>(groupHistorySources.Count);

        foreach (IHistorySource source in groupHistorySources)
        {
          // A row's Tag holds new builders made from the grouped sources, not the builders passed
          // to Initialize; Select finds rows by calling Equals on these.
          groupHistorySourceBuilders.Add(new HistorySourceBuilder(source));
        }        

        // The second column lists each source's settings group name in source order, so three
        // sources in groups A, A and B show "A, A, B".
        string                          settingsGroupNames = MakeSettingsGroupNameList(grouping, groupHistorySources);

        ListViewItem listItem = new ListViewItem(locationInfo.ToString(), "Pen.ico");
        listItem.Tag = groupHistorySourceBuilders;

        listItem.SubItems.Add(settingsGroupNames);

        m_listView.Items.Add(listItem);
      }
    }

    /// <summary>
    /// Only the first builder's AttributeHintPath in a row is tested against the mask. Rows with an
    /// empty Tag list stay unselected after the clear.
    /// </summary>
    public void SelectedTagsByMask(string tagMask)
    {
      m_listView.SelectedItems.Clear();

      foreach (ListViewItem item in m_listView.Items)
      {
        IList<HistorySourceBuilder> builders      = (IList<HistorySourceBuilder>)item.Tag;

        if (builders.Count > 0)
        {
          bool selected = RegexUtilities.IsMatchWildCard(tagMask, builders[0].AttributeHintPath, RegexOptions.None);
          item.Selected = selected;
        }
      }
    }

    /// <summary>
    /// Adds to the current selection without clearing it. For each builder, only the first row
    /// holding an equal builder is selected; builders with no match are skipped.
    /// </summary>
    public void Select(IList<HistorySourceBuilder> historySourceBuilders)
    {
      foreach (HistorySourceBuilder builder in historySourceBuilders)
      {
        for (int i = 0; i < m_listView.Items.Count; i++)
        {
          ListViewItem              item = m_listView.Items[i];
          IList<HistorySourceBuilder>  groupHistorySourceBuilders = (IList<HistorySourceBuilder>)item.Tag;
          bool                      isMatchFound = false;

          foreach (HistorySourceBuilder candidate in groupHistorySourceBuilders)
          {
            if (candidate.Equals(builder))
            {
              m_listView.SelectedIndices.Add(i);
              isMatchFound = true;
              break;
            }
          }

          if (isMatchFound)
          {
            // Ends the row scan for this builder so later rows are not checked.
            break;
          }
        }
      }
    }

    public void ClearSelection()
    {
      m_listView.SelectedItems.Clear();
    }

    #endregion // IHistorySourcesControl Members

    #region Event Handlers

    private void ListView_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.SelectedHistorySourcesChanged != null)
      {
        this.SelectedHistorySourcesChanged(this, EventArgs.Empty);
      }
    }

    #endregion // Event Handlers

    #region Static operations

    static private string MakeSettingsGroupNameList(HistorySourceGrouping grouping, IList<IHistorySource> historySources)
    {
      // One name per source, in the same order as historySources.
      string[] settingGroupNames = new string[historySources.Count];

      for (int i = 0; i < historySources.Count; i++)
      {
        IHistorySettingsGroup               settingsGroup = grouping.GetSettingsGroupOfHistorySource(historySources[i]);
        settingGroupNames[i] = settingsGroup.Name;
      }

      return string.Join(", ", settingGroupNames);
    }

    #endregion // Static operations
  }
}
