using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Exporters.Exporter80020;
using Ralvatix.ObjectModel.Exporters.Exporter80020.Design;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.HostFramework;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.Exporters.ViewControllers
{
    /// <summary>
    /// Данный класс - контроллер отображения объекта модели Exporter80020Object.
    /// </summary>
    internal sealed class Exporter80020ViewController : TaggedObjectViewController, ICommandSink
    {
        /// <summary>
        /// Окно - контейнер для редактора экспортера.
        /// </summary>
        IWnd _window;
        /// <summary>
        /// Возвращает проецируемый объект, приведённый к типу экспортера.
        /// </summary>
        Exporter80020Object Exporter
        {
            get
            {
                return (Exporter80020Object)TaggedObject;
            }
        }
        /// <summary>
        /// Возвращает индекс иконки объекта в системном списке иконок (переопределено).
        /// </summary>
        public override int SmallIconIndex
        {
            get { return DefaultSmallIconIndex; }
        }

        /// <summary>
        /// Возвращает идентификатор команды, выполняемой по умолчанию (переопределено).
        /// </summary>
        public override Guid DefaultVerb
        {
            get { return ExporterEditVerbId; }
        }
        /// <summary>
        /// Editor for Exporter80020.
        /// </summary>
        Exporter80020Editor _editor;

        /// <summary>
        /// Идентификатор команды редактирования объекта.
        /// </summary>
        internal static readonly Guid ExporterEditVerbId = new Guid("{781638D1-22E0-49d4-9A13-20364A190358}");

        /// <summary>
        /// GUID группы команд, определённых для данного view контроллера.
        /// </summary>
        public static readonly Guid ExportersCommandGroupId = new Guid("{23336A0F-D0F5-4b5e-8B88-20163298BEE0}");

        /// <summary>
        /// GUID команды "Добавить пользователя".
        /// </summary>
        public static readonly Guid AddConsumerVerbId = new Guid("{75B38443-6A4F-481b-8C72-24312E5BEB09}");

        /// <summary>
        /// GUID команды "Добавить измерительную точку".
        /// </summary>
        public static readonly Guid AddMeasuringPointVerbId = new Guid("{3B81C681-8C54-48d2-B318-E59DF19E4055}");

        /// <summary>
        /// GUID команды "Добавить измерительный канал".
        /// </summary>
        public static readonly Guid AddMeasuringChannelVerbId = new Guid("{9C7912FE-8C24-40fc-B9AE-7F62FB42240D}");

        /// <summary>
        /// GUID команды "Удалить измерительный канал".
        /// </summary>
        public static readonly Guid RemoveMeasuringChannelVerbId = new Guid("{8743A76D-3AB8-440e-88AA-05E85BA10841}");

        /// <summary>
        /// GUID команды "Изменить измерительный канал".
        /// </summary>
        public static readonly Guid EditMeasuringChannelVerbId = new Guid("{2AE92531-96C9-488e-B1F5-F66BED6D53F5}");

        /// <summary>
        /// GUID команды "Вырезать".
        /// </summary>
        public static readonly Guid CutCommandVerbId = new Guid("84577CA6-E415-4C95-84A6-AA26E5AB9980");

        /// <summary>
        /// GUID команды "Копировать".
        /// </summary>
        public static readonly Guid CopyCommandVerbId = new Guid("62DCD531-2FA9-473B-B072-03219EEF45C4");

        /// <summary>
        /// GUID команды "Вставить".
        /// </summary>
        public static readonly Guid PasteCommandVerbId = new Guid("DAA639DA-F6BC-43E3-BD3B-29F9D2670CFE");

        /// <summary>
        /// Используется для инициализации контроллера: регистрирует иконку, команды и группу команд.
        /// </summary>
        protected override void InitializePrototype()
        {
            base.InitializePrototype();

            // Добавление иконки в список иконок. Инициализация свойства DefaultSmallIconIndex, используемого по умолчанию.
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("Exporter80020.ico"));

            // Инициализация списка команд, доступных для объекта. Добавить выполнение команды на редактирование.
            OriginalTasksCommandVerbs.Add(new Verb(ExporterEditVerbId, Strings.ExporterEditCommand, string.Empty));

            // Создать группу команд объекта.
            GroupCommand ecGr = Shell.Instance.CreateGroupCommand(new GroupCommandInfo
            {
                GUID = ExportersCommandGroupId,
                Name = Strings.ExportersCommandGroupName,
                Description = Strings.ExportersCommandGroupName
            });
            // Команда - Добавить пользователя.
            Shell.Instance.CreateCommand(ecGr, new CommandInfo
            {
                GUID = AddConsumerVerbId,
                Text = Strings.ExporterAddConsumerCommandName,
                ToolTipText = Strings.ExporterAddConsumerCommandName,
                Style = ToolBarButtonStyle.PushButton,
                Icon = LR.GetIcon("addUser.ico")
            });
            // Команда - Добавить измерительную точку.
            Shell.Instance.CreateCommand(ecGr, new CommandInfo
            {
                GUID = AddMeasuringPointVerbId,
                Text = Strings.ExporterAddMeasuringPointCommandName,
                ToolTipText = Strings.ExporterAddMeasuringPointCommandName,
                Style = ToolBarButtonStyle.PushButton,
                Icon = LR.GetIcon("AddTrendPen.ico")
            });
            // Команда - Добавить измерительный канал.
            Shell.Instance.CreateCommand(ecGr, new CommandInfo
            {
                GUID = AddMeasuringChannelVerbId,
                Text = Strings.ExporterAddMeasuringChannelCommandName,
                ToolTipText = Strings.ExporterAddMeasuringChannelCommandName,
                Style = ToolBarButtonStyle.PushButton,
                Icon = LR.GetIcon("NewItem.ico")
            });
            // Команда - Удалить измерительный канал.
            Shell.Instance.CreateCommand(ecGr, new CommandInfo
            {
                GUID = RemoveMeasuringChannelVerbId,
                Text = Strings.ExporterRemoveMeasuringChannelCommandName,
                ToolTipText = Strings.ExporterRemoveMeasuringChannelCommandName,
                Style = ToolBarButtonStyle.PushButton,
                Icon = LR.GetIcon("DeleteItem.ico")
            });
            // Команда - Изменить измерительный канал.
            Shell.Instance.CreateCommand(ecGr, new CommandInfo
            {
                GUID = EditMeasuringChannelVerbId,
                Text = Strings.ExporterEditMeasuringChannelCommandName,
                ToolTipText = Strings.ExporterEditMeasuringChannelCommandName,
                Style = ToolBarButtonStyle.PushButton,
                Icon = LR.GetIcon("Properties.ico")
            });
            // Команда "Удалить".
            Shell.Instance.CreateCommand(ecGr, new CommandInfo
            {
                GUID = ViewController.DeleteVerbId,
                Text = Strings.ExporterDeleteCommandName,
                ToolTipText = Strings.ExporterDeleteCommandNameTooltip,
                Style = ToolBarButtonStyle.PushButton,
                Icon = LR.GetIcon("DeleteItem.ico")
            });
        }

        /// <summary>
        /// Проверяет возможность выполнения команды объекта модели (переопределено).
        /// </summary>
        /// <param name="verb">Verb.</param>
        /// <returns>True, если команда возможна, иначе false.</returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // This exporter cannot be turned into a library item, whatever the base class allows.
            if (verb.Id == TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId)
                return false;
            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Выполняет требуемые действия, когда проводится процедура выполнения команды объекта модели (переопределено).
        /// </summary>
        /// <param name="verbId">Идентификатор команды.</param>
        protected override void DoVerbImpl(Guid verbId)
        {
            // The base handler still runs after the editor is shown, so verbs shared with the base
            // class are not swallowed.
            if (verbId == ExporterEditVerbId)
                ShowEditor();
            base.DoVerbImpl(verbId);
        }

        /// <summary>
        /// Отображает редактор объекта, его окно, если редактор ещё не был отображен.
        /// </summary>
        void ShowEditor()
        {
            // A window already exists for this exporter only when it was hidden, since
            // CloseAction.HideOnly hides it instead of destroying it; showing it again keeps the
            // open editor and its unsaved state.
            IWnd window = Shell.Instance.GetWnd(Exporter);
            if (window != null)
            {
                window.Show();
                return;
            }

            // The editor is disabled for a read-only exporter, so no edits reach the model through
            // it.
            _editor = new Exporter80020Editor(Exporter) { Dock = DockStyle.Fill, Enabled = !Exporter.IsReadOnly };
            WindowInfo wi = new WindowInfo
            {
                CloseAction = CloseAction.HideOnly,
                Control = _editor,
                Cookie = Exporter,
                DockState = DockState.Float,
                Editor = _editor,
                Text = Exporter.Name,
                Icon = new Icon(LR.GetIcon("Exporter80020.ico"), 16, 16).ToBitmap()
            };

            _window = Shell.Instance.CreateWnd(wi);
            // Command sink registration and event subscriptions are made only for a newly created
            // window; OnWindow_Closed removes them, so a second ShowEditor for a reused window
            // must not subscribe again.
            _window.CommandSender.Advise(this);
            _window.Closing += OnWindow_Closing;
            _window.Closed += OnWindow_Closed;
            ((ObjectTreeNode)Exporter.Owner).NameChanged += OnExporter80020ViewController_NameChanged;
            // The Unregistered subscription is removed in OnWindow_Closed together with the
            // others.
            Exporter.Owner.Unregistered += Exporter80020ViewController_Unregistered;
            Project.Closed += OnProject_Closed;
        }

        /// <summary>
        /// Обрабатывает событие отмены регистрации объекта в базе данных проекта.
        /// </summary>
        private void Exporter80020ViewController_Unregistered(object sender, EventArgs e)
        {
            _window.Close();
        }

        /// <summary>
        /// Обрабатывает событие закрытия текущего проекта.
        /// </summary>
        private void OnProject_Closed(object sender, EventArgs e)
        {
            _window.Close();
        }

        /// <summary>
        /// Обрабатывает событие изменения свойства объекта.
        /// </summary>
        private void OnExporter80020ViewController_NameChanged(object sender, PropertyChangedEventArgs e)
        {
            // NameChanged fires for every property of the owner node, so only a Name change
            // renames the window caption.
            if ("Name" == e.PropertyName)
                _window.Text = Exporter.Name;
        }

        /// <summary>
        /// Область метода отмены регистрации объекта в системе.
        /// Закрывает открытый редактор.
        /// </summary>
        protected override void OnProjectItemBoundObjectUnregistered(object sender, EventArgs e)
        {
            // The base handling runs first; the window is closed only if the editor was ever
            // opened.
            base.OnProjectItemBoundObjectUnregistered(sender, e);
            if (_window != null)
                _window.Close();
        }

        /// <summary>
        /// Обрабатывает событие закрытия окна.
        /// </summary>
        private void OnWindow_Closing(object sender, CancelEventArgs e)
        {
            // A forced close skips the save question and discards unsaved changes.
            if (_window.IsForce)
                return;

            if (!_editor.IsDirty)
                return;

            // Yes saves and lets the window close, No closes without saving, and Cancel keeps the
            // window open.
            string msg = string.Format(Strings.ExporterSaveChangesQuestion, _window.Text);
            switch (MessageBox.Show(msg, HostConfiguration.Instance.Name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
            case DialogResult.Yes:
                _editor.Save();
                break;
            case DialogResult.Cancel:
                e.Cancel = true;
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Обрабатывает событие закрытия окна.
        /// </summary>
        void OnWindow_Closed(object sender, EventArgs e)
        {
            ((ObjectTreeNode)Exporter.Owner).NameChanged -= OnExporter80020ViewController_NameChanged;
            Exporter.Owner.Unregistered -= Exporter80020ViewController_Unregistered;

            _window.CommandSender.UnAdvise(this);
            _window.Closing -= OnWindow_Closing;
            _window.Closed -= OnWindow_Closed;
            Project.Closed -= OnProject_Closed;
        
            // The editor control is disposed here because hiding a window does not release it.
            if (_window.Control != null)
                _window.Control.Dispose();
        }

        /// <summary>
        /// Выполняет указанную команду.
        /// </summary>
        /// <param name="cmd">Команда.</param>
        public void OnCommand(Command cmd)
        {
            // Проверяем назначение команды по указанному её идентификатору. Выполняем действия, согласно назначению команды.
            if (cmd.GroupCommand.GUID == ExportersCommandGroupId)
            {
                // The add, remove and edit channel commands are matched only inside this
                // controller's own command group, while clipboard and delete commands are matched
                // by their GUID alone, since they are shared with other groups.
                if (cmd.GUID == AddConsumerVerbId)
                    AddConsumer();
                else if (cmd.GUID == AddMeasuringPointVerbId)
                    AddMeasuringPoint();
                else if (cmd.GUID == AddMeasuringChannelVerbId)
                    AddMeasuringChannel();
                else if (cmd.GUID == RemoveMeasuringChannelVerbId)
                    RemoveMeasuringChannel();
                else if (cmd.GUID == EditMeasuringChannelVerbId)
                    EditMeasuringChannel();
            }
            if (cmd.GUID == CutCommandVerbId)
            {
                Cut();
                return;
            }
            if (cmd.GUID == CopyCommandVerbId)
            {
                Copy();
                return;
            }
            if (cmd.GUID == PasteCommandVerbId)
            {
                Paste();
                return;
            }
            if (cmd.GUID == ViewController.DeleteVerbId)
            {
                Delete();
                return;
            }
        }

        /// <summary>
        /// Проверяет доступность указанной команды.
        /// </summary>
        /// <param name="cmd">Команда.</param>
        /// <returns>True, если команда доступна, иначе false.</returns>
        public bool CheckCommand(Command cmd)
        {
            // Only these commands are claimed by the sink; all others are left to other handlers.
            return cmd.GUID == AddConsumerVerbId ||
                cmd.GUID == AddMeasuringPointVerbId ||
                cmd.GUID == AddMeasuringChannelVerbId ||
                cmd.GUID == RemoveMeasuringChannelVerbId ||
                cmd.GUID == EditMeasuringChannelVerbId ||
                cmd.GUID == ViewController.DeleteVerbId ||
                cmd.GUID == CutCommandVerbId ||
                cmd.GUID == CopyCommandVerbId ||
                cmd.GUID == PasteCommandVerbId;
        }

        /// <summary>
        /// Обновляет состояния элементов интерфейса со стороны системы команд.
        /// </summary>
        /// <param name="cmd">Обновляемая команда.</param>
        public void OnUIUpdate(Command cmd)
        {
            // Если модель только для чтения, удаление и модификация невозможна.
            if (IsModelItemReadOnly)
            {
                cmd.Enabled = false;
                return;
            }
            // Both the single selected item and the full multi-selection are read, since some
            // commands depend on one and some on the other.
            object selected = _editor.GetSelectedItem(this);
            ComplexObject[] complexes = _editor.GetSelectedItems(this);
            // Если запрос о доступности команды Добавить пользователей, то результат зависит от наличия экспортера. 
            if (cmd.GUID == AddConsumerVerbId)
                cmd.Enabled = Exporter != null;
            // Если запрос о доступности команды Добавить измерительную точку, то результат зависит от того, выбран ли хотя бы один потребитель. 
            else if (cmd.GUID == AddMeasuringPointVerbId)
                cmd.Enabled = selected is Consumer;
            // Если запрос о доступности команды Добавить измерительный канал, то результат зависит от того, выбрана ли хотя бы одна измерительная точка. 
            else if (cmd.GUID == AddMeasuringChannelVerbId)
                cmd.Enabled = selected is MeasuringPoint || _editor.SelectedNode is Exporter80020Editor.MeasuringPointNode;
            // Если запрос о доступности команд Удалить/Изменить измерительный канал, то результат зависит от того, выбран ли хотя бы один измерительный канал. 
            else if (cmd.GUID == RemoveMeasuringChannelVerbId || cmd.GUID == EditMeasuringChannelVerbId)
                cmd.Enabled = complexes.Any(so => so.Objects.OfType<MeasuringChannel>().Any());
            // Если запрос о доступности команды Удалить, то результат зависит от того, выбран ли хотя бы один потребитель или одна измерительная точка.
            else if (cmd.GUID == ViewController.DeleteVerbId)
                cmd.Enabled = selected is Consumer || selected is MeasuringPoint;
            // Если запрос о доступности команд работы с буфером обмена Копировать/Вырезать, то результат зависит от того, выбран ли хотя бы один объект.
            else if (cmd.GUID == CutCommandVerbId || cmd.GUID == CopyCommandVerbId)
                cmd.Enabled = selected != null;
            else if (cmd.GUID == PasteCommandVerbId)
            {
                // Paste is enabled only if the clipboard holds serializable data that the
                // drag-and-drop rules accept as a Copy onto the selected node; if the clipboard
                // holds no such data, paste is disabled.
                if (Clipboard.ContainsData(DataFormats.Serializable))
                {
                    IList draggedObjects = Clipboard.GetData(DataFormats.Serializable) as IList;
                    cmd.Enabled = draggedObjects != null && (DragDropActions.GetSummaryEffectsForMultipleObjects(_editor.SelectedNode, draggedObjects)
                        & DragDropEffects.Copy) == DragDropEffects.Copy;
                }
                else
                    cmd.Enabled = false;
            }
            // The editor's own toolbar item is synced with the command state that was just
            // computed.
            _editor.UpdateToolStripItem(cmd);
        }

        /// <summary>
        /// Вызывается при создании контекстного меню. Предоставляется возможность определить необходимые команды
        /// </summary>
        /// <param name="point">Точка, в которой вызвано контекстное меню.</param>
        /// <param name="contextMenuInfo">Информация о создаваемом меню.</param>
        /// <returns>True, если необходимо отобразить контекстное меню, иначе false.</returns>
        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(AddConsumerVerbId));
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(AddMeasuringPointVerbId));
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(ViewController.DeleteVerbId));
            contextMenuInfo.AddSeparator();
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(AddMeasuringChannelVerbId));
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(RemoveMeasuringChannelVerbId));
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(EditMeasuringChannelVerbId));
            contextMenuInfo.AddSeparator();
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(CutCommandVerbId));
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(CopyCommandVerbId));
            contextMenuInfo.AddCommand(Shell.Instance.GetCommand(PasteCommandVerbId));

            // The context menu is always shown with the same fixed layout; which entries are
            // enabled is decided per command in OnUIUpdate.
            return true;
        }

        /// <summary>
        /// Копировать данные в буфер обмена.
        /// </summary>
        void Copy()
        {
            // Clones go to the clipboard, so a later paste never shares instances with the model
            // and cut-then-paste does not reinsert the objects that Delete just removed; objects
            // that are not ICloneable are silently left out.
            List<object> copied =
                (from complex in _editor.GetSelectedItems(null)
                 from ICloneable c in complex.Objects.OfType<ICloneable>()
                 select c.Clone()).ToList();
            Clipboard.SetData(DataFormats.Serializable, copied);
        }

        /// <summary>
        /// Вставить данные из буфера.
        /// </summary>
        void Paste()
        {
            TreeNode node = _editor.SelectedNode;
            // A clipboard that is empty or holds data that is not a list makes paste do nothing.
            IList list = Clipboard.GetData(DataFormats.Serializable) as IList;
            if (list == null)
                return;

            // The same classification as drag-and-drop with Copy is used, so paste accepts exactly
            // what a drop onto that node would accept; each handler inserts its own group of
            // objects.
            foreach (var pair in DragDropActions.ClassifyAndResolveDraggedObjects(node, list, DragDropEffects.Copy))
                foreach (object obj in pair.Value)
                    pair.Key.DoAction(node, obj, string.Empty);
        }

        /// <summary>
        /// Вырезать выбранный объект из списка и скопировать его в буфер обмена.
        /// </summary>
        void Cut()
        {
            // Order matters: Copy must read the selection before Delete removes the selected
            // consumers and points from the tree; selected channels are removed from the selected
            // point node.
            Copy();
            if (_editor.SelectedNode is Exporter80020Editor.MeasuringPointNode)
                RemoveMeasuringChannel();
            Delete();
        }
        
        /// <summary>
        /// Добавить потребителя.
        /// </summary>
        void AddConsumer()
        {
            Consumer consumer = new Consumer
            {
                Name = Ralvatix.Tools.NameTemplates.NameGenerator.GetUniqueName(Strings.ExporterNewConsumerName,
                _editor.Model.Consumers.Select(c => c.Name).ToList())
            };
            Exporter80020Editor.Exporter80020Node exporterNode = (Exporter80020Editor.Exporter80020Node)_editor.RootNode;
            exporterNode.Consumers.Add(consumer);
        }
        
        /// <summary>
        /// Добавить измерительную точку.
        /// </summary>
        void AddMeasuringPoint()
        {
            // The casts assume the UI-update checks held, so each add command runs only with a
            // node of the expected kind selected; without that check they would throw
            // InvalidCastException.
            Exporter80020Editor.ConsumerNode consumerNode = (Exporter80020Editor.ConsumerNode)_editor.SelectedNode;
            MeasuringPoint measuringPoint = new MeasuringPoint
            {
                Name = Ralvatix.Tools.NameTemplates.NameGenerator.GetUniqueName(Strings.ExporterNewMeasuringPoint,
                consumerNode.MeasuringPoints.Select(p => p.Name).ToList())
            };
            consumerNode.MeasuringPoints.Add(measuringPoint);
        }
        
        /// <summary>
        /// Добавить измерительный канал.
        /// </summary>
        void AddMeasuringChannel()
        {
            Exporter80020Editor.MeasuringPointNode pointNode = (Exporter80020Editor.MeasuringPointNode)_editor.SelectedNode;
            // The current channels are turned into settings builders so the dialog opens with the
            // existing bindings already selected.
            List<HistoryItemSettingsBuilder> settingsList = new List<HistoryItemSettingsBuilder>(
                from channel in pointNode.Channels
                select channel.CreateHistoryItemSettingsBuilder());
            using (GroupTrendTagsDataSourceSelectTagForm form = new GroupTrendTagsDataSourceSelectTagForm(
                settingsList, Exporter, IsModelItemReadOnly))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    settingsList = form.GetHistoryItemSettingsBuilder();
                    if (settingsList != null)
                    {
                        // The dialog returns the complete set of channels for the point, so the
                        // old channels are cleared and rebuilt rather than merged; an OK with a
                        // null list leaves the channels untouched.
                        pointNode.Channels.Clear();
                        settingsList.ForEach(settings =>
                        {
                            MeasuringChannel channel = new MeasuringChannel
                            {
                                HistoryGroupName = settings.HistoryGroup,
                                Locator = settings.Locator,
                                PointInIntervalIfMany = settings.PointInIntervalIfMany
                            };
                            pointNode.Channels.Add(channel);
                        });
                    }
                }
            }
        }
        
        /// <summary>
        /// Удалить измерительный канал.
        /// </summary>
        void RemoveMeasuringChannel()
        {
            MeasuringChannel[] measuringChannels = (from complex in _editor.GetSelectedItems(null)
                                                  from MeasuringChannel measuringChannel in complex.Objects.OfType<MeasuringChannel>()
                                                  select measuringChannel).ToArray();
            // Channels are removed only from the selected point node; the command is enabled by
            // the channel selection, so this assumes the selected node is a point node.
            Exporter80020Editor.MeasuringPointNode pointNode = (Exporter80020Editor.MeasuringPointNode)_editor.SelectedNode;
            Array.ForEach(measuringChannels, channel => pointNode.Channels.Remove(channel));
        }

        /// <summary>
        /// Редактировать измерительный канал.
        /// </summary>
        void EditMeasuringChannel()
        {
            // Editing acts only on a single selected channel; any other selection does nothing.
            MeasuringChannel measuringChannel = _editor.GetSelectedItem(null) as MeasuringChannel;
            if (measuringChannel == null)
                return;
            AttributeDescriptorLocator locator = measuringChannel.Locator;
            string group = measuringChannel.HistoryGroupName;
            // The locator and group are changed only when the wizard reports a change, so
            // cancelling leaves the channel as it was.
            if (PenBindingWizardHelper.ChangeAttributeAndHistorySettingsGroup(Exporter.Owner, Exporter.HistoricalManager,
                IsModelItemReadOnly, ref locator, ref group))
            {
                measuringChannel.Locator = locator;
                measuringChannel.HistoryGroupName = group;
            }
        }

        /// <summary>
        /// Удалить данные.
        /// </summary>
        void Delete()
        {
            Exporter80020Editor.Exporter80020Node exporterNode = (Exporter80020Editor.Exporter80020Node)_editor.RootNode;
            // The selection is materialized with ToArray before removing, so the removals do not
            // change the sequence being enumerated.
            Array.ForEach(
                (from complex in _editor.GetSelectedItems(null)
                 from Consumer consumer in complex.Objects.OfType<Consumer>()
                 select consumer).ToArray(),
                consumer => exporterNode.Consumers.Remove(consumer));
            // Measuring points are removed from every consumer node because a selected point
            // carries no reference to its owning consumer; removing from a consumer that does not
            // hold it has no effect.
            Array.ForEach(
                (from complex in _editor.GetSelectedItems(null)
                 from MeasuringPoint measuringPoint in complex.Objects.OfType<MeasuringPoint>()
                 select measuringPoint).ToArray(),
                measuringPoint =>
                {
                    foreach (var cNode in exporterNode.Nodes.OfType<Exporter80020Editor.ConsumerNode>())
                        cNode.MeasuringPoints.Remove(measuringPoint);
                });
        }
    }
}
