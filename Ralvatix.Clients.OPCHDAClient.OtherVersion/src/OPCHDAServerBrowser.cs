namespace Ralvatix.Clients.OPCHDAClient
{
	using System;
	using System.Runtime.InteropServices;
	using Ralvatix.Clients.OPCClient;
	using Ralvatix.Clients.OPCClient.Interfaces;
	using System.Collections.Generic;
	using Ralvatix.Clients.OPCHDAClient.Internal;
	using Ralvatix.Clients.OPCHDAClient.Resources;
	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// Class to browse an OPC server address space
	/// </summary>
	public sealed class OPCHDAServerBrowser : IDisposable
	{
		private IOPCHDABrowser m_addressSpace;

		/// <summary>
		/// Takes ownership of the COM browser and releases it on dispose. It first moves to the
		/// root with an empty path, and a failure there is only traced.
		/// </summary>
		internal OPCHDAServerBrowser(IOPCHDABrowser addressSpace)
		{
			this.m_addressSpace = addressSpace;
			try
			{
				m_addressSpace.ChangeBrowsePosition(OPCHDABrowseDirection.Direct, string.Empty);
			}
			catch (Exception exception)
			{
				OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exception);
			}
				
		}

		~OPCHDAServerBrowser() 
		{
			this.DisposeImpl();
		}

		/// <summary>
		/// Gets all of the valid aggregate Ids or item Ids in the specified branch of the OPC server's namespace.
		/// </summary>
		/// <param name="browseType">Determine if items in the branch are aggregates or items</param>
		/// <returns>Array of Strings containing valid Ids.</returns>
		public IEnumerable<string> GetItemIds(OPCHDABrowseType browseType)
		{
			IEnumString enumerator;
			try
			{
				m_addressSpace.GetEnum(browseType, out enumerator);
			}
			catch (Exception e)
			{
				throw new OPCException(Ralvatix.Clients.OPCHDAClient.Resources.Strings.ErrorGetItemIds, e);
			}

			try
			{
				enumerator.Reset();

                while(true)
                {
					// Get the values.
    				string itemId;
				    uint readedValues;

					try
					{
						// Fetches one id per call. A returned count of 0 marks the end of the
						// sequence.
						enumerator.RemoteNext(1, out itemId, out readedValues);
					}
					catch (Exception e)
					{
						throw new OPCException(Strings.ErrorGetItemIds, e);
					}
                
					// Did we get any items?
					if (readedValues == 0) 
					{
						break;
					}

                    yield return itemId;
                }
            }
			finally
			{
				if(enumerator != null) Marshal.ReleaseComObject(enumerator);
			}
		}
		/// <summary>
		/// Query the current browse position in the specified branch of the OPC server's namespace.
		/// </summary>
		/// <returns>Browse position.</returns>
		public string QueryBranchPosition()
		{
			try
			{
				string position;
				m_addressSpace.GetBranchPosition(out position);
				return position;
			}
			catch (Exception exception)
			{
				throw new OPCException(Strings.ErrorGetBranchPosition, exception);
			}
		}

		/// <summary>
		/// Change the browse position in the specified branch of the OPC server's namespace.
		/// </summary>
		/// <param name="direction">Direction to change the position.</param>
		/// <param name="path">name of the branch to move to.</param>
		public void ChangeBrowsePosition(OPCHDABrowseDirection direction, String path)
		{
			try
			{
				m_addressSpace.ChangeBrowsePosition(direction, path);
			}
			catch (Exception exception)
			{
				throw new OPCException(Strings.ErrorChangeBrowsePosition, exception);
			}
		}

		/// <summary>
		/// Translate the itemDataID string (display name) of an item to its valid itemID string
		/// in OPC server's namespace.
		/// </summary>
		/// <param name="itemDataId">string containing the display name to translate.</param>
		/// <returns>String containing the valid itemID for the specified item.</returns>
		public String GetItemId(String itemDataId)
		{
			// Null or empty names are rejected before the server call.
			Constraints.CheckNotNullOrEmpty(itemDataId, "itemDataId");
			try
			{
				string itemId;
				m_addressSpace.GetItemID(itemDataId, out itemId);
				return itemId;
			}
			catch (Exception exception)
			{
				throw new OPCException(Strings.ErrorGetItemId.Format(itemDataId), exception);
			}
		}

		public void Dispose() 
		{
			this.DisposeImpl();
			GC.SuppressFinalize(this);
		}

		private void DisposeImpl() 
		{
			if(m_addressSpace != null) Marshal.ReleaseComObject(m_addressSpace);					
			m_addressSpace = null;
		}
	}
}
