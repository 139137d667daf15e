/*
 * Binder that carries the name of one combined-condition property and hands itself to an
 * ICombinedConditionBindService. Connect and disconnect find that service through the project item
 * of the node that the locator derives from the context. Either step logs a warning and stops if
 * the node or the service is missing. The property name travels in both serialisation forms: under
 * the key "Property", or in the custom stream after the base data as an int followed by the
 * string.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
	[Serializable]
	public sealed class CombinedConditionPropertyBinder : CombinedConditionBinder
	{
		/// <summary>
		/// Internal so that CombinedConditionPropertyBinderBuilder.Setup can overwrite it on an
		/// existing binder.
		/// </summary>
		internal string m_property;

		/// <summary>
		/// The property is not checked here; RegisterBinder on the manager rejects a null or empty
		/// name.
		/// </summary>
		public CombinedConditionPropertyBinder(Locator locator, ExchangeStrategy exchangeStrategy, string property)
			: base(locator, exchangeStrategy)
		{
			this.m_property = property;
		}
		internal CombinedConditionPropertyBinder(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.m_property = info.GetString("Property");
		}
		internal CombinedConditionPropertyBinder(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");
			// Reads and discards the version int that Serialize writes, then reads the name. This
			// order must match Serialize.
			deserializer.ReadInt32();
			this.m_property = deserializer.ReadString();
		}

		public override BoundValue ConnectToBindManager(object context)
		{
			// AdjustContext maps the caller's context to the locator's context node; a null result
			// ends with a warning and a null bound value.
			ITaggedObjectTreeNode locatedNode = (ITaggedObjectTreeNode)Locator.AdjustContext(context);
			if (locatedNode == null)
			{
				if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath));
				}
				return null;
			}

			// The node is also cast to IProjectItemBoundObject to reach its project item, which
			// owns the bind service.
			ICombinedConditionBindService service = ((ICombinedConditionBindService)(((IProjectItemBoundObject)locatedNode).ProjectItem.GetService(typeof(ICombinedConditionBindService))));
			if (service == null)
			{
				if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить интерфейс ICombinedConditionBindService у контекста локатора \"{0}\"", Locator.SavedHintPath));
				}
				return null;
			}

			return service.RegisterBinder(this, context, m_property);
		}
		/// <summary>
		/// Mirrors ConnectToBindManager but goes through ObjectTreeNode.ProjectItem. The service
		/// unregisters by binder instance, so the property is not passed.
		/// </summary>
		public override void DisconnectFromBindManager(object context)
		{
			ObjectTreeNode locatedNode = (ObjectTreeNode)Locator.AdjustContext(context);
			if (locatedNode == null)
			{
				if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath));
				}
				return;
			}

			ICombinedConditionBindService service = ((ICombinedConditionBindService)(locatedNode.ProjectItem.GetService(typeof(ICombinedConditionBindService))));
			if (service == null)
			{
				if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
				{
					ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить интерфейс ICombinedConditionBindService у контекста локатора \"{0}\"", Locator.SavedHintPath));
				}
				return;
			}
			service.UnregisterBinder(this);
		}


		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("Property", m_property);
		}

		/// <summary>
		/// Writes base data, then version 1, then the name, which is the order the
		/// ICustomDeserializer constructor reads back.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			base.Serialize(serializer);

			serializer.Write(1);
			serializer.Write(m_property);
		}
		/// <summary>
		/// Factory used with the custom deserializer; it simply runs the deserializing constructor.
		/// </summary>
		public static object Load(ICustomDeserializer deserializer)
		{
			CombinedConditionPropertyBinder binder = new CombinedConditionPropertyBinder(deserializer);
			return binder;
		}
	}
}
