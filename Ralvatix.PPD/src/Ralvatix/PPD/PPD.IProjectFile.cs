/*
 * Contract for project storage, reached through CSystemEnviroment.GetProjectFileDBManager. It
 * covers the project header, initialisation from database connection settings, components with
 * their data strings, links, and tags grouped by ETagType and owning component. It also covers
 * extra information keyed by a string ID, transactions and the data type manager.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools;

namespace Ralvatix.PPD
{
    /// <summary>
    /// Интерфейс взаимодействия с файлом проекта
    /// </summary>
    public interface IProjectFile
    {
        /// <summary>
        /// Returns a transaction saver from the implementation.
        /// </summary>
        ITransactionSaver GetTransaction();
        void GetProjectHeader(out SProjectHeader sHead);
        void Init(SBDConnectionSets sDataConnectRule);
        void AddComponent(SComponentInfo compInfo);
        void SetComponent(SComponentInfo compInfo);
        void DeleteComponent(Guid vComponentID);
        void EnumComponents(out IEnumerable<SComponentInfo> pSetsList);
        void GetComponentData(Guid vComponentID, out String pData);
        void SetComponentData(Guid vComponentID, String pData);
        void AddLink(SLinkInfo sLink);
        void DeleteLink(SLinkInfo sLink);
        void EnumLinks(out IEnumerable<SLinkInfo> pLinks);
        /// <summary>
        /// Tags are addressed by ETagType together with a GUID. Adding, renaming and enumerating
        /// also take the owning component's ID.
        /// </summary>
        void AddTag(ETagType eType, Guid vComponentID, String sName, Guid nID);
        void DeleteTag(ETagType eType, Guid vComponentID, Guid nID);
        void RenameTag(ETagType eType, Guid vComponentID, Guid nID, String sNewName);
        void EnumTags(ETagType eType, Guid vComponentID, out IEnumerable<String> piEnum);
        void GetTagData(ETagType eType, Guid nID, out String pData);
        void SetTagData(ETagType eType, Guid nID, String pData);
        void GetTagDataList(ETagType eType, Guid vComponentID, out IEnumerable<STagInfo> pTagInfo);
        void GetAdditionInformation(Guid vComponentID, String sInfoID, out String pData);
        void SetAdditionInformation(Guid vComponentID, String sInfoID, String pData);
        /// <summary>
        /// These overloads omit the component ID and address information stored at project level.
        /// </summary>
        void GetAdditionInformation(String sInfoID, out String pData);
        void SetAdditionInformation(String sInfoID, String pData);
        Ralvatix.PPD.DataTypes.IDataTypeDBManager TypeManager { get; }
    }

    /// <summary>
    /// Заголовок проекта
    /// </summary>
    public struct SProjectHeader
    {
        /// <summary>
        /// Carries the project name and a flag named for automatic exit support.
        /// </summary>
        public bool bIsAutoExitSupport;
        public String sName;
    }
}
