/*
 * Inherits everything from TagDescriptorTypeTreeNodeTreeNodeActions and adds no members.
 */
using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.ViewControllers.Trees;


namespace Ralvatix.ObjectModel.Trees.Design
{
    public class TagDescriptorTypeTreeNodeActions : TagDescriptorTypeTreeNodeTreeNodeActions
	{
	}
}
