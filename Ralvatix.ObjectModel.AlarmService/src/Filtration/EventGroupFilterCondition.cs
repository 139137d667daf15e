/*
 * Keeps only events whose group id is in a chosen set of event groups, and builds a WinForms
 * picker for editing that set. The EventGroups dictionary, keyed by group id, is the state
 * everything shares: Filter reads its keys, Description joins its names, Clone deep-copies it, and
 * the picker's button handlers add and remove entries while the control is open. Inside the
 * picker, group names stand in for groups and are mapped back to ids through lookups built from
 * the manager's groups dictionary. The parameter members do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    [Serializable]
    public class EventGroupFilterCondition : FilterCondition
    {
        #region Properties

        /// <summary>
        /// Selected groups keyed by group id; Filter matches on these keys and the picker edits
        /// this dictionary directly.
        /// </summary>
        public Dictionary<int, DictionaryEventGroup> EventGroups = new Dictionary<int, DictionaryEventGroup>();

        protected override ColumnType ColumnType
        {
            get { return ColumnType.EventGroup; }
        }

        private Guid m_id;
        public override Guid Id
        {
            get
            {
                return m_id;
            }
            set
            {
                // Clone assigns a fresh guid through this setter, so every copy passes the same
                // check.
                Constraints.CheckNotNullOrEmptyGuid(value, "Id");

                m_id = value;
            }
        }

        public override string Description
        {
            get
            {
                var sb = new StringBuilder();

                // Names are joined with ", ", so groups "A" and "B" give "A, B", which is inserted
                // into the description format string.
                if (EventGroups != null)
                {
                    foreach (var dictionaryEventGroup in EventGroups.Values)
                    {
                        if (sb.Length != 0)
                            sb.Append(", ");

                        sb.Append(dictionaryEventGroup.Name);
                    }
                }

                // An empty or null dictionary falls back to the empty-condition text.
                return sb.Length != 0 ? string.Format(Strings.EventGroupsFilterConditionDescription, sb) : Strings.FilterConditionEmpty;
            }
        }

        public override Guid[] ParameterIDs
        {
            get
            {
                // No parameters are exposed, and assigned values are ignored.
                return new Guid[0];
            }
            set
            {
                // skip
            }
        }
        #endregion

        public override Control GetFilterConditionControl(IAlarmManager manager, int controlWidth, IParameterDescriptor[] parameters)
        {
            // Two groups with the same name keep only the first enumerated id, so choosing that
            // name in the picker always maps to that id.
            var hashOfGroupIds = new Dictionary<string, int>();
            var hashOfGroups = new Dictionary<string, DictionaryEventGroup>();
            foreach (var eventGroup in manager.GroupsDictionary.EventGroups)
            {
                var eventGroupName = eventGroup.Value.Name;
                if (!hashOfGroupIds.ContainsKey(eventGroupName))
                {
                    hashOfGroupIds.Add(eventGroupName, eventGroup.Key);
                    hashOfGroups.Add(eventGroupName, eventGroup.Value);
                }
            }

            var groups = EventGroups.Values.Select(type => type.Name).ToList();
            // The available list starts with every group name, including duplicates; each selected
            // name then removes only its first occurrence.
            var list = manager.GroupsDictionary.EventGroups.Values.Select(group => group.Name).ToList();

            foreach (var group in groups)
            {
                list.Remove(group);
            }

            // The two list boxes share the width left after 20 px of margins and the 24 px button
            // column; a controlWidth of 300 gives (300 - 44) / 2 = 128 each, the right list at x =
            // 167, and the buttons at x = 138.
            var elementWidth = (controlWidth - 20 - 24) / 2;

            var control = new UserControl();
            control.SuspendLayout();

            var allListSource = new BindingSource { DataSource = list };

            var allList = new ListBox
            {
                FormattingEnabled = true,
                HorizontalScrollbar = true,
                Location = new System.Drawing.Point(5, 25),
                Size = new System.Drawing.Size(elementWidth, 60),
                DataSource = allListSource
            };

            var selectedListSource = new BindingSource { DataSource = groups };

            var selectedList = new ListBox
            {
                FormattingEnabled = true,
                HorizontalScrollbar = true,
                Location = new System.Drawing.Point(controlWidth - elementWidth - 5, 25),
                Size = new System.Drawing.Size(elementWidth, 60),
                DataSource = selectedListSource
            };

            var imageList = new ImageList();

            imageList.Images.Add(LR.GetIcon("SelectColumn.ico"));
            imageList.Images.Add(LR.GetIcon("UnselectColumn.ico"));

            var x = (controlWidth - 24) / 2;

            var btnSelect = new Button()
            {
                ImeMode = ImeMode.NoControl,
                Location = new System.Drawing.Point(x, 25),
                Size = new System.Drawing.Size(24, 24),
                ImageList = imageList,
                ImageIndex = 0,
                UseVisualStyleBackColor = true,
                Enabled = list.Count > 0
            };

            var btnUnSelect = new Button()
            {
                ImeMode = ImeMode.NoControl,
                Location = new System.Drawing.Point(x, 54),
                Size = new System.Drawing.Size(24, 24),
                ImageList = imageList,
                ImageIndex = 1,
                UseVisualStyleBackColor = true,
                Enabled = EventGroups.Count > 0
            };

            btnSelect.Click += (c, e) =>
            {
                var groupName = (string)allList.SelectedItem;

                // Skipping an id that is already selected avoids the duplicate-key exception that
                // Add would otherwise throw.
                if (EventGroups.ContainsKey(hashOfGroupIds[groupName]))
                    return;

                groups.Add(groupName);
                list.Remove(groupName);
                // The condition itself changes on each click; there is no separate confirm step.
                EventGroups.Add(hashOfGroupIds[groupName], hashOfGroups[groupName]);
                // The lists are plain List<string> objects that raise no change events, so the
                // bindings must be reset or the list boxes keep showing stale items.
                allListSource.ResetBindings(false);
                selectedListSource.ResetBindings(false);

                // Each button is enabled only while its source list still holds items.
                if (allList.Items.Count < 1)
                    btnSelect.Enabled = false;

                if (!btnUnSelect.Enabled)
                    btnUnSelect.Enabled = true;
            };

            btnUnSelect.Click += (c, e) =>
            {
                var cond = (string)selectedList.SelectedItem;
                list.Add(cond);
                groups.Remove(cond);
                // The id is resolved through the name lookup, so a name shared by several groups
                // removes the first id recorded for it.
                EventGroups.Remove(hashOfGroupIds[cond]);
                allListSource.ResetBindings(false);
                selectedListSource.ResetBindings(false);

                if (selectedList.Items.Count < 1)
                    btnUnSelect.Enabled = false;

                if (!btnSelect.Enabled)
                    btnSelect.Enabled = true;
            };

            control.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            control.Controls.Add(allList);
            control.Controls.Add(selectedList);
            control.Controls.Add(btnSelect);
            control.Controls.Add(btnUnSelect);
            control.Controls.Add(new Label { Location = new System.Drawing.Point(5, 5), AutoSize = true, Text = Strings.TypeFilterConditionControlAllTypes });
            control.Controls.Add(new Label { Location = new System.Drawing.Point(controlWidth - elementWidth - 5, 5), AutoSize = true, Text = Strings.TypeFilterConditionControlSelectedTypes });

            control.Size = new System.Drawing.Size(controlWidth, 90);
            control.ResumeLayout(false);
            control.PerformLayout();

            return control;
        }

        public override void SetValueParameters(ParameterValue[] parameterValues)
        {
            // skip
        }

        public override Type GetStandardParameterValueType()
        {
            return null;
        }

        public override object Clone()
        {
            // MemberwiseClone would leave both objects sharing one dictionary, so the copy gets a
            // new dictionary holding cloned groups and later edits stay separate.
            var obj = (EventGroupFilterCondition)MemberwiseClone();

            obj.EventGroups = new Dictionary<int, DictionaryEventGroup>();
            foreach (var eventGroup in EventGroups)
                obj.EventGroups.Add(eventGroup.Key, (DictionaryEventGroup)eventGroup.Value.Clone());

            // A new Id keeps the copy distinct from the original.
            obj.Id = Guid.NewGuid();

            return obj;
        }

        public override bool Filter(IEventNotification eventNotification)
        {
            // An event passes when its EventGroup equals any selected key; with nothing selected,
            // every event is rejected.
            return EventGroups.Keys.Any(key => key == eventNotification.EventGroup);
        }

        public override string GetDescription(IParameterDescriptor[] parameters)
        {
            return Description;
        }
    }
}
