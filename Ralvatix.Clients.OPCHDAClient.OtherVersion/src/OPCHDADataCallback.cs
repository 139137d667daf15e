/*
 * Virtual handlers that OPCHDADataCallbackImpl calls for read, attribute-read and cancel
 * completions; each default ignores its arguments and returns 0.
 */
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCHDAClient
{
	public class OPCHDADataCallback
	{
		public virtual int OnReadComplete(
			int transactionId, 
			int status, 
			OPCHDAItem[] itemValues)
		{
			return 0;
		}

		public virtual int OnReadAttributeComplete(
			int transactionId, 
			int status, 
			int clientId, 
			OPCHDATagAttribute[] attributeValues, 
			int[] errors)
		{
			return 0;
		}

		public virtual int OnCancelComplete(
			int cancelId)
		{
			return 0;
		}
	}
}
