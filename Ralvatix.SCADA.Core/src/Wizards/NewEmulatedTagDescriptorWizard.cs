using System;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Wizards
{
	/// <summary>
	/// Missing from the first commit: the wizard of the emulated tags that have no wizard of their own
	/// (TagDescriptorSinus, TagDescriptorIncrement). It is the sawtooth wizard (icon, help topic, single
	/// Activate, owner's tag names) but for the tag it adds and its texts, read under its kind's keys
	/// ("NewTagDescriptor{kind}WizardCategory", "Creating{kind}Tags", ...).
	/// </summary>
	public class NewEmulatedTagDescriptorWizard : NewTagDescriptorSawtoothWizard
	{
		/// <param name="kind">The tag type's name in the keys of its texts.</param>
		/// <param name="createTag">Makes the tag of the given name for the owner's project item.</param>
		public NewEmulatedTagDescriptorWizard(string kind, Func<IProjectItem, string, TagDescriptor> createTag)
		{
			m_kind = kind;
			m_createTag = createTag;
		}

		private readonly string m_kind;
		private readonly Func<IProjectItem, string, TagDescriptor> m_createTag;

		public override string Category
		{
			get { return GetString("NewTagDescriptor{0}WizardCategory"); }
		}

		public override string Description
		{
			get { return GetString("NewTagDescriptor{0}WizardCategoryDescription"); }
		}

		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(parentObject, "parentObject");
			Constraints.CheckNotNull(template, "template");

			new TemplateSupportWizardHelper().CreateItems(GetOwnerItemsNames, AddItem, parentObject, quantity, template,
				GetString("Creating{0}Tags"), GetString("Creating{0}Tag"), GetString("Creating{0}TagErrorBadTemplate"));
		}

		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			ITaggedObject parentTaggedObject = parentObject as ITaggedObject;
			if (parentTaggedObject == null)
				return null;

			TagDescriptor tag = m_createTag(parentTaggedObject.ProjectItem, name);
			parentTaggedObject.TagDescriptors.Add(tag);
			return tag;
		}

		private string GetString(string keyFormat)
		{
			return Strings.ResourceManager.GetString(string.Format(keyFormat, m_kind), Strings.Culture);
		}
	}
}
