/*
 * Looks up attribute descriptors on tagged object tree nodes and builds pen bindings to
 * attributes. The public check and type methods first resolve a tree node from a locator and a
 * context object, then pass it to FindAttributeDescriptor. That method finds the tag by name on
 * the node's stored tagged object, then the attribute by name within that tag. A missing node,
 * stored object, tag or attribute makes the callers return false or TypeCode.Undefined.
 * CreateBindingPenToAttribute gets the historical manager and the bound project item from a
 * service provider and runs the pen binding wizard, starting from any existing attribute binding.
 */
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
	public static class AttributeBindingHelper
	{
		#region Utilities

		/// <summary>
		/// Takes both the tag name and the attribute name from the locator itself; the context
		/// object is what the object locator resolves the node against.
		/// </summary>
		public static bool CheckExistingAttribute(ObjectModel.Binding.AttributeDescriptorLocator attributeLocator, object context)
		{
			Tools.Utilities.Constraints.ParameterNotNull(attributeLocator, "attributeLocator");

			// The cast assumes the located node is an ITaggedObjectTreeNode; a node of any other
			// type throws InvalidCastException rather than returning false.
			ITaggedObjectTreeNode treeNode = (ITaggedObjectTreeNode)attributeLocator.ObjectLocator.Find(context);
			if (treeNode != null)
				return CheckExistingAttribute(treeNode, attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName);
			return false;
		}

		/// <summary>
		/// Same check with the tag and attribute names passed separately; both must be non-empty,
		/// and this is checked before any node lookup.
		/// </summary>
		public static bool CheckExistingAttribute(ObjectModel.Binding.ObjectTreeNodeLocator objectLocator, string tag, string attribute, object context)
		{
			Tools.Utilities.Constraints.ParameterNotNull(objectLocator, "objectLocator");
			Tools.Utilities.Constraints.ParameterNotNullOrEmpty(attribute, "attribute");
			Tools.Utilities.Constraints.ParameterNotNullOrEmpty(tag, "tag");

			ITaggedObjectTreeNode treeNode = (ITaggedObjectTreeNode)objectLocator.Find(context);
			if (treeNode != null)
				return CheckExistingAttribute(treeNode, tag, attribute);
			return false;
		}

		/// <summary>
		/// Gives the attribute's value type, or Undefined when no node, tag or attribute matches;
		/// for example, a tag name absent from the object yields Undefined.
		/// </summary>
		public static Tools.AttributeValue.TypeCode DetermineAttributeType(
			ObjectModel.Binding.AttributeDescriptorLocator attributeLocator, object context)
		{
			Tools.Utilities.Constraints.CheckNotNull(attributeLocator, "attributeLocator");

			ITaggedObjectTreeNode treeNode = (ITaggedObjectTreeNode)attributeLocator.ObjectLocator.Find(context);
			AttributeManaging.AttributeDescriptor ad;
			if (treeNode != null && FindAttributeDescriptor(
				treeNode, attributeLocator.TagDescriptorName, attributeLocator.AttributeDescriptorName, out ad))
				return ad.ValueType;

			return Tools.AttributeValue.TypeCode.Undefined;
		}



		private static bool CheckExistingAttribute(Trees.ITreeNode taggedObjectNode, string tag, string attribute)
		{
			AttributeManaging.AttributeDescriptor attributeDescriptor;
			return FindAttributeDescriptor(taggedObjectNode, tag, attribute, out attributeDescriptor);
		}

		/// <summary>
		/// Two-level lookup by name, first the tag and then the attribute inside it, where -1 from
		/// IndexByName means no match. The out value is cleared first so that every false return
		/// leaves it null.
		/// </summary>
		private static bool FindAttributeDescriptor(Trees.ITreeNode taggedObjectNode, string tag, string attribute,
			out AttributeManaging.AttributeDescriptor attributeDescriptor)
		{
			attributeDescriptor = null;

			// A node with no stored object has nothing to search, so the lookup fails.
			ITaggedObject taggedObject = (ITaggedObject)taggedObjectNode.StoredObject;
			if (taggedObject == null)
				return false;

			int tagIndex = taggedObject.TagDescriptors.IndexByName(tag);
			if (tagIndex == -1)
				return false;

			TagManaging.TagDescriptor tagDescriptor = taggedObject.TagDescriptors[tagIndex];

			int attributeIndex = tagDescriptor.AttributeDescriptors.IndexByName(attribute);
			if (attributeIndex == -1)
				return false;

			attributeDescriptor = tagDescriptor.AttributeDescriptors[attributeIndex];
			return true;
		}

		#endregion

		/// <summary>
		/// Returns null when the wizard reports no change. Otherwise it returns a clone of the pen
		/// source with only its binding replaced, so the object passed in keeps its old binding. A
		/// null pen source is first replaced by a default one.
		/// </summary>
		public static HistoricalServiceInterfaces.TrendBinding.PenSourceInfo CreateBindingPenToAttribute(
			IServiceProvider provider, HistoricalServiceInterfaces.TrendBinding.PenSourceInfo penSourceInfo)
		{
			Tools.Utilities.Constraints.ParameterNotNull(provider, "provider");

			HistoricalServiceInterfaces.TrendBinding.PenSourceInfo result = null;

			HistoricalServiceInterfaces.IHistoricalManager hist = (HistoricalServiceInterfaces.IHistoricalManager)provider.GetService(typeof(HistoricalServiceInterfaces.IHistoricalManager));
			object contextObject = provider.GetService(typeof(IProjectItemBoundObject));

			if (penSourceInfo == null)
				penSourceInfo = new HistoricalServiceInterfaces.TrendBinding.PenSourceInfo();

			// binding
			var bindingToAttribute = penSourceInfo.Binding as HistoricalServiceInterfaces.TrendBinding.BindingToAttribute ?? new HistoricalServiceInterfaces.TrendBinding.BindingToAttribute();
			ObjectModel.Binding.AttributeDescriptorLocator attributeLocator = bindingToAttribute.AttributeLocator;
			string historySettings = bindingToAttribute.HistorySettingsGroupName;

			// The wizard edits the locator and the history settings group name through ref, and
			// the new values go into the result.
			if (HistoricalService.PenBindingWizardHelper.ChangeAttributeAndHistorySettingsGroup(
				contextObject, hist, false, ref attributeLocator, ref historySettings))
			{
				result = (HistoricalServiceInterfaces.TrendBinding.PenSourceInfo)penSourceInfo.Clone();
				result.Binding = new HistoricalServiceInterfaces.TrendBinding.BindingToAttribute(attributeLocator, historySettings);
				return result;
			}
			return null;

		}
	}
}
