/*
 * Declares one operation that updates the pens of a given tag descriptor.
 */
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.TagManaging
{
	public interface ITagDescriptorTypeLocatorChange
	{
		void UpdatePens(TagDescriptor tagDescriptor);
	}
}
