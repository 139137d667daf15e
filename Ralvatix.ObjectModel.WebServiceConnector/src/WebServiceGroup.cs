/*
 * Keeps a web service group's settings, whether operations run asynchronously and whether the
 * group is enabled, and saves them in a versioned stream after the base object's state. When the
 * group is attached to a project item it makes sure a "System" tag exists, with GroupName,
 * ErrorMessage and IsError attributes for WebServiceGroupRuntime to fill. GetConnector finds the
 * connector above the group by climbing the owner chain of tree nodes. Both property setters
 * follow the same sequence: check read-only state, ignore an unchanged value, open an undo
 * transaction, store the value, mark the object dirty and raise the change event.
 */
using System;
using System.ComponentModel;

using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector
{
	/// <summary>
	/// Группа операций веб-сервиса.
	/// </summary>
	[Serializable]
	public class WebServiceGroup : TaggedObject
	{
		/// <summary>
		/// Written after the base state and checked by Constraints.CheckVersion before any field of
		/// this class is read back.
		/// </summary>
		private const int VERSION = 1;

		private const string ENABLED_PROPERTY_NAME = "Enabled";

		private bool _runAsynchronously = false;
		private bool _enabled = true;

		internal WebServiceGroup()
		{
		}

		/// <summary>
		/// Reads in exactly the order Serialize writes: base state, version, _runAsynchronously,
		/// then _enabled. Changing the order on one side only corrupts loading.
		/// </summary>
		internal WebServiceGroup(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			Constraints.CheckVersion(deserializer.ReadInt32(), VERSION);

			_runAsynchronously = deserializer.ReadBoolean();
			_enabled = deserializer.ReadBoolean();
		}

		/// <summary>
		/// Выполняет сериализацию объекта через поданный сериализатор.
		/// </summary>
		/// <param name="serializer">
		/// Сериализатор для записи состояния объекта.
		/// </param>
		public override void Serialize(ICustomSerializer serializer)
		{
			// Base state must come first, because the deserializing constructor calls
			// base(deserializer) before it reads the version.
			base.Serialize(serializer);

			serializer.Write(VERSION);

			serializer.Write(_runAsynchronously);
			serializer.Write(_enabled);
		}

		/// <summary>
		/// Загружает объект через поданный десериализатор.
		/// </summary>
		/// <param name="deserializer">
		/// Десериализатор объектов.
		/// </param>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new WebServiceGroup(deserializer);
		}

		/// <summary>
		/// Создаёт новый экземпляр объекта.
		/// </summary>
		/// <returns>
		/// Созданный экземпляр.
		/// </returns>
		public static WebServiceGroup Create()
		{
			// AfterCreate runs only for newly created groups; loaded groups go through the
			// deserializing constructor instead.
			var obj = new WebServiceGroup();
			obj.AfterCreate();
			return obj;
		}

		/// <summary>
		/// Создает и возвращает объект выполнения настроек объекта.
		/// </summary>
		/// <remarks>
		/// Должен быть перегружен в сериализуемых объектах, т.к. при подключении
		/// сборки, содержащей объекты разных классов к существующему проекту
		/// не происходит инициализации.
		/// </remarks>
		/// <param name="node">
		/// Узел, с которым данный объект связывается.
		/// </param>
		/// <returns>
		/// Объект выполнения настроек.
		/// </returns>
		public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
		{
			// The runtime constructor throws unless node.StoredObject is a WebServiceGroup.
			return new WebServiceGroupRuntime(node);
		}

		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			// Returns when there is no project item or a "System" tag already exists, so attaching
			// the group again adds no duplicate system tag.
			if (ProjectItem == null || (TagDescriptors["System"] != null))
				return;

			// The three attribute names declared here must match the names WebServiceGroupRuntime
			// writes; the string limits are 512 for GroupName and 1024 for ErrorMessage.
			TagDescriptorType defaultTagDescriptorType = new TagDescriptorType();

			defaultTagDescriptorType.AttributeDescriptors.Add(
				new AttributeDescriptor("GroupName", Strings.WebServiceGroupName,
				AttributeValue.TypeCode.String, 512, new AttributeValue(AttributeValue.TypeCode.String), true));
			defaultTagDescriptorType.AttributeDescriptors.Add(
				new AttributeDescriptor("ErrorMessage", Strings.ErrorMessage,
				AttributeValue.TypeCode.String, 1024, new AttributeValue(AttributeValue.TypeCode.String), true));
			defaultTagDescriptorType.AttributeDescriptors.Add(
				new AttributeDescriptor("IsError", Strings.IsError,
				AttributeValue.TypeCode.Boolean, new AttributeValue(AttributeValue.TypeCode.Boolean), true));

			/* Выключение поддержки отмены перед непосредственными изменениями. */
			UndoPolicy.DisableUndo();

			// With undo turned off, adding the system tag is not recorded as a user step; the
			// finally block turns undo back on even if the library lookup throws.
			try {
				// The tag is built on the instance the library returns, not necessarily the local
				// one built above.
				defaultTagDescriptorType = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, defaultTagDescriptorType);
				TagDescriptors.Add(new WebServiceSystemTagDescriptor("System", defaultTagDescriptorType));
			}
			finally {
				/* Включение поддержки отмены после всех изменений. */
				UndoPolicy.EnableUndo();
			}
		}

		/// <summary>
		/// Starts with the group itself, then checks the stored object of each owning tree node in
		/// turn. It returns null when the chain reaches an owner that is not an ITreeNode before a
		/// connector is found.
		/// </summary>
		internal WebServiceConnectorObject GetConnector()
		{
			WebServiceConnectorObject connector = this as WebServiceConnectorObject;

			for (var parent = Owner;
				(parent is ITreeNode) && (connector == null);
				parent = parent.Owner)
			{
				connector = (parent as ITreeNode).StoredObject as WebServiceConnectorObject;
			}

			return connector;
		}

		/// <summary>
		/// Признак того, что вызов операции выполняется асинхронно.
		/// </summary>
		[LCategory("WebServiceConnector")]
		[LDisplayName("CallOperationAsynchronously")]
		[LDescription("CallOperationAsynchronouslyDescription")]
		[SortIndex(1)]
		public bool RunAsynchronously
		{
			get
			{
				return _runAsynchronously;
			}
			set
			{
				// The read-only check comes before the equality test, so it applies even when the
				// value would not change.
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				// Skipping an unchanged value avoids an empty undo step and a change notification.
				if (_runAsynchronously == value)
					return;

				string undoTransactionText = Strings.WebServiceOperationAsyncChanged;

				// The transaction stores the old value under the property name. When
				// CreateTransaction returns null, the value still changes, but nothing is
				// committed.
				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, undoTransactionText, this, "RunAsynchronously", _runAsynchronously)) {
					_runAsynchronously = value;
					OnPropertyChanged("RunAsynchronously");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Признак включения группы.
		/// </summary>
		[LCategory("WebServiceConnector")]
		[LDisplayName("Enabled")]
		[LDescription("EnabledDescription")]
		[SortIndex(2)]
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				Constraints.CheckNotIsReadOnly(IsReadOnly);

				if (_enabled == value)
					return;

				// The undo text includes the group's Name.
				string undoTransactionText = string.Format(Strings.EnabledChanged, Name);

				using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(UndoPolicy, undoTransactionText, this, ENABLED_PROPERTY_NAME, _enabled)) {
					_enabled = value;
					OnPropertyChanged(ENABLED_PROPERTY_NAME);
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		protected void OnPropertyChanged(string propertyName)
		{
			Constraints.ParameterNotNullOrEmpty(propertyName, "propertyName");

			// Any property change marks the object dirty; handlers run only when the map has an
			// entry for this property name.
			IsDirty = true;

			if (PropertyChangedEventHandlerMap.CanInvoke(PropertyChangedEventHandlerMap, propertyName))
				PropertyChangedEventHandlerMap.InvokeHandler(PropertyChangedEventHandlerMap, propertyName, this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
