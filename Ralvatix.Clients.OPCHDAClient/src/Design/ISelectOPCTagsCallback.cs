/*
 * Lets a tag picker list the branches and tags under a branch path and verify the tags chosen.
 */
using System.Collections.Generic;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
	public interface ISelectOPCTagsCallback
	{
		ICollection<string> GetBranches(IEnumerable<string> branch);

		ICollection<OPCHDATagItem> GetTags(IEnumerable<string> branch);

		void VerifyTags(OPCHDATagItem[] fullIds, out int[] errors);
	}
}
