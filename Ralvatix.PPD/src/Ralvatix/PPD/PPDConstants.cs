/*
 * Declares the editing-option and link-enumeration enums and the IPPD contract for managing a
 * component tree: adding and deleting components, starting and stopping them, reading and writing
 * extra text data per component or project, and running XML commands.
 */
using System;

namespace Ralvatix.PPD
{
	public enum EEditionOptions : int
	{
		OnlyOutputs = 0,
		TotalComponent
	}

	/// <summary>
	/// Values count up from 0: EInputs 1, EOutputs 2, EAll 3.
	/// </summary>
	public enum ELinkEnumOption { ENone = 0, EInputs, EOutputs, EAll }

	public interface IPPD
	{
		void AddComponent(Guid vParentID, Guid vComponentType, string sName, Guid vUserID, out Guid vCreatedID);
		void DeleteComponent(Guid vComponentID, Guid vUserID, bool bRemoveChild);
		void Start(Guid vUserID);
		void StartComponent(Guid vComponentID, Guid vUserID, bool bStartChild);
		void Stop(Guid vUserID);
		void StopComponent(Guid vComponentID, Guid vUserID, bool bStartChild);
		void Exit(Guid vUserID);
		void SetActivatedFlag();
		void GetAdditionInformation(Guid vUserID, Guid vComponentID, string sInfoID, out string pData);
		void SetAdditionInformation(Guid vUserID, Guid vComponentID, string sInfoID, string pData);
		void GetProjectAdditionInformation(Guid vUserID, string sInfoID, out string pData);
		void SetProjectAdditionInformation(Guid vUserID, string sInfoID, string pData);
		string ExecutePPDCommands(Guid vSessionID, string sCmdInXML);
	}
}
