/*
 * Resolves the Guid that identifies a tag descriptor type in the database, which is the Id of the
 * ObjectTreeNode that owns the type. Each overload first sets the out id to Guid.Empty and returns
 * false when the type or its owning tree node is missing. It logs a warning or error through
 * ObjectModelLog only when the trace switch allows that level.
 */
using System;
using System.Diagnostics;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataBase
{
	internal static class DataBaseUtilities
	{
		/// <summary>
		/// Works from the type directly; Constraints rejects a null type before anything else is
		/// checked.
		/// </summary>
		public static bool GetTagDescriptorTypeId(TagDescriptorType tagDescriptorType, out Guid id)
		{
			Constraints.CheckNotNull(tagDescriptorType, "tagDescriptorType");

			id = Guid.Empty;

			var node = tagDescriptorType.Owner as ObjectTreeNode;

			if (node == null)
			{
				if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
					                               StringUtilities.Format(
					                               	"У тега {0} его тип не лежит в библиотеке",
					                               	tagDescriptorType.Name));
				}
				return false;
			}

			id = node.Id;
			return true;
		}

		/// <summary>
		/// Convenience overload that discards the resolved type object.
		/// </summary>
		public static bool GetTagDescriptorTypeId(INamed node, TagDescriptor tagDescriptor, out Guid id)
		{
			TagDescriptorType type;
			return GetTagDescriptorTypeId(node, tagDescriptor, out id, out type);
		}

		/// <summary>
		/// Hands back the TagDescriptorType even when it fails, so a caller can tell an unset type
		/// (null, logged as a warning) from a type outside the library tree (non-null, logged as an
		/// error).
		/// </summary>
		public static bool GetTagDescriptorTypeId(INamed node, TagDescriptor tagDescriptor,
		                                          out Guid id, out TagDescriptorType tagDescriptorType)
		{
			Constraints.CheckNotNull(node, "node");
			Constraints.CheckNotNull(tagDescriptor, "tagDescriptor");

			id = Guid.Empty;

			tagDescriptorType = tagDescriptor.TagDescriptorType;

			if (tagDescriptorType == null)
			{
				if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
					                               StringUtilities.Format(
					                               	"Для тега {0} не задан тип",
					                               	node.FullName+tagDescriptor.Name));
				}
				return false;
			}

			var typeNode = tagDescriptorType.Owner as ObjectTreeNode;

			if (typeNode == null)
			{
				if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Error))
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0,
					                               StringUtilities.Format(
					                               	"У тега {0} его тип не лежит в библиотеке",
					                               	node.FullName+tagDescriptor.Name));
				}
				return false;
			}

			id = typeNode.Id;
			return true;
		}
	}
}
