/*
 * Adds digital-noise tag descriptors to a tagged object, either one by name or many from a
 * template. Both Activate overloads end in AddItem, which builds a TagDescriptorDigitalNoise from
 * the parent's ProjectItem and appends it to the parent's TagDescriptors. The batch overload
 * passes AddItem and GetOwnerItemsNames to a TemplateSupportWizardHelper as callbacks. The helper
 * runs the creation, and this class only supplies how one tag is made and which names the parent
 * already holds.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.SCADA.Core.Emulator;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using System.Windows.Forms;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Wizards
{
	public class NewTagDescriptorDigitalNoiseWizard : NewTagDescriptorWizard
	{
		/// <summary>
		/// Fixed help key that HelpTopic returns unchanged.
		/// </summary>
		private readonly string m_helpTopic = "Emulator";

		public NewTagDescriptorDigitalNoiseWizard() : base()
		{
			LoadIcon(LR.GetIcon("Tag.ico"));
		}

		public override string Category
		{
			get
			{
				return Strings.NewTagDescriptorDigitalNoiseWizardCategory;
			}
		}
		
		public override string Description
		{
			get
			{
				return Strings.NewTagDescriptorDigitalNoiseWizardCategoryDescription;
			}
		}
		
		public override bool IsDefault
		{
			get
			{
				return false;
			}
		}

		public override string HelpTopic
		{
			get
			{
				return m_helpTopic;
			}
		}

		/// <summary>
		/// Single-tag path. The owner is already an ITaggedObject, so AddItem always takes its
		/// creating branch, and the tag it returns is dropped.
		/// </summary>
		public override void Activate(string name, ITaggedObject owner)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(owner, "owner");
			
			AddItem(name, owner);
		}

		public override void Activate(
			string name,
			object parentObject,
			int quantity,
			Template template)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(parentObject, "parentObject");
			Constraints.CheckNotNull(template, "template");
			
			TemplateSupportWizardHelper tswHelper = new TemplateSupportWizardHelper();
			// A quantity of zero creates nothing. Any other value, negative included, is passed on
			// to the helper.
			if( quantity!=0 && template!=null )
			{
				String progressBarCaptionText = Strings.CreatingDigitalNoiseTags;
				String completeActionDescription = Strings.CreatingDigitalNoiseTag;
				String errorMessage  = Strings.CreatingDigitalNoiseTagErrorBadTemplate;

				tswHelper.CreateItems(
					new TemplateSupportWizardHelper.GetOwnerItemsNamesHandler(GetOwnerItemsNames),
					new TemplateSupportWizardHelper.AddItemHandler(AddItem),
					parentObject,
					quantity,
					template,
					progressBarCaptionText,
					completeActionDescription,
					errorMessage);
			}
		}

		/// <summary>
		/// optionalParams are ignored. A parent that is not an ITaggedObject yields null and
		/// nothing is added.
		/// </summary>
		public override object AddItem(
			string name,
			object parentObject,
			params object[] optionalParams)
		{
			ITaggedObject parentTaggedObject = parentObject as ITaggedObject;
			if( parentTaggedObject!=null )
			{
				TagDescriptorDigitalNoise tag = new TagDescriptorDigitalNoise(
					parentTaggedObject.ProjectItem,
					name);
				parentTaggedObject.TagDescriptors.Add(tag);
				return tag;
			}
			return null;
		}
        
		/// <summary>
		/// Lists the Name of each descriptor already on the parent. A null or empty collection
		/// gives an empty list, and a parent that is not an ITaggedObject gives null.
		/// </summary>
		public override List<string> GetOwnerItemsNames(object parentObject)
		{
			ITaggedObject parentTaggedObject = parentObject as ITaggedObject;
			if ( parentTaggedObject!=null )
			{
				List<string> ownerItemsNames = new List<string>();
				TagDescriptorCollection ownerTagDescriptors = parentTaggedObject.TagDescriptors;
				if( ownerTagDescriptors!=null && ownerTagDescriptors.Count>0 )
					foreach( TagDescriptor ownerTagDescriptor in ownerTagDescriptors )
						ownerItemsNames.Add(ownerTagDescriptor.Name);
				return ownerItemsNames;
			}
			return null;
		}
	}
}
