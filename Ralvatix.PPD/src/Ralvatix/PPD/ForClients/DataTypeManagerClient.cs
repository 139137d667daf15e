/*
 * Sends data type and function requests to a project server, and supports registering many
 * compound types in one batch. DataTypeManagerClient builds each request with PrepareRquest and a
 * payload writer, then sends it with DoRequest for its project and reads the reply in a callback
 * that fills local variables. AddFunction and SetFunction use PokeData instead, so they read no
 * reply. GetDataType keeps fetched types in a per-client dictionary. DataTypeContainer lets a
 * batch detect containers with identical attribute lists, so that only one of each group is sent
 * and the rest take its ID.
 */
using System;
using System.Collections.Generic;
using Ralvatix.PPD.DataTypes;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.DataTypes;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.DataExchange;
using OBRETIX.Tools;
using OBRETIX.Tools.DataExchange;

namespace Ralvatix.PPD.ForClients
{
    public class DataTypeContainer
    {
        public SCompoundTypeInfo _pTypeInfo;
        public SAttributeInfo[] _pAttrInfo;
        public bool _bSearchLike;

        /// <summary>
        /// Another container with the same attribute layout; when this is set, TypeID is taken from
        /// it instead of from this container's own type info.
        /// </summary>
        private DataTypeContainer _pEqual;

        public DataTypeContainer(SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfo, bool bSearchLike)
        {
            _pTypeInfo = dataTypeInfo;
            _pAttrInfo = attributeInfo;
            _bSearchLike = bSearchLike;
        }

        public Guid TypeID
        {
            // Follows the link chain. For example, if A._pEqual is B and B has no link, A.TypeID
            // returns B._pTypeInfo.vID.
            get { return _pEqual == null ? _pTypeInfo.vID : _pEqual.TypeID; }
        }

        internal bool IsHaveEqual
        {
            get { return _pEqual != null; }
        }

        /// <summary>
        /// Compares the attributes position by position on nType, bIsDefault and sName only; nId,
        /// the type info and _bSearchLike are not compared. On a match, the argument, not this
        /// container, is linked to this one, and only when the argument has no link yet. It returns
        /// true for any match, even when no link was set.
        /// </summary>
        internal bool FixEqual(DataTypeContainer pExsist)
        {
            if (_pAttrInfo.Length != pExsist._pAttrInfo.Length)
                return false;
            for (int i = 0; i < _pAttrInfo.Length; i++)
                if (_pAttrInfo[i].nType != pExsist._pAttrInfo[i].nType ||
                    _pAttrInfo[i].bIsDefault != pExsist._pAttrInfo[i].bIsDefault ||
                    _pAttrInfo[i].sName != pExsist._pAttrInfo[i].sName)
                    return false;
            if (this != pExsist && !pExsist.IsHaveEqual)
                pExsist._pEqual = this;
            return true;
        }
        /// <summary>
        /// A container that is already linked does nothing and returns false. Otherwise it links
        /// every unlinked matching container in the list to itself. The loop only sets links on
        /// other containers, so reaching the end returns true.
        /// </summary>
        internal bool FixEqual(IList<DataTypeContainer> pExsist)
        {
            if (IsHaveEqual)
                return false;
            foreach (DataTypeContainer pType in pExsist)
                if (!pType.IsHaveEqual && pType != this)
                    FixEqual(pType);
            return !IsHaveEqual;
        }
    }

    public class DataTypeManagerClient : IDataTypeManager
    {
        readonly IWideTrackServers _pWideTrackPC;
        readonly Guid _vProject;
        /// <summary>
        /// Cache of type info and attributes keyed by type ID; GetDataType is the only method that
        /// adds entries.
        /// </summary>
        readonly Dictionary<Guid, DataTypeContainer> _cash = new Dictionary<Guid, DataTypeContainer>();

        public DataTypeManagerClient(IWideTrackServers pWideTrackPC, Guid vProject)
        {
            _pWideTrackPC = pWideTrackPC;
            _vProject = vProject;
        }


        #region IDataTypeManager Members

        /// <summary>
        /// The returned ID starts as Guid.Empty and is replaced by whatever ID attribute the reply
        /// callback reads.
        /// </summary>
        public Guid AddDataType(DataTypeInfo dataTypeInfo)
        {
            ISavedData pRequest;

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.AddDataType,
                (iSaver) => dataTypeInfo.Save(iSaver)
                );

            Guid vID = Guid.Empty;
            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
            {
                iLoader.GetAttribute((WData)NameTag.ID, out vID);
            });
            return vID;
        }
        public Guid AddDataType(SCompoundTypeInfo dataTypeInfo, SAttributeInfo[] attributeInfos, bool bSearchLike)
        {
            ISavedData pRequest;

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.AddComplexType,
                (iSaver) =>
                {
                    // The search flag is written before the type info, so it appears as an
                    // attribute of the request element ahead of the type's own data.
                    iSaver.WriteAttribute((WData)WData.bSearchLike, bSearchLike);
                    dataTypeInfo.Save(iSaver, attributeInfos);
                }
                );

            Guid vID = Guid.Empty;
            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
            {
                iLoader.GetAttribute((WData)NameTag.ID, out vID);
            });
            return vID;
        }
        /// <summary>
        /// Writes one Query element per container into a single request, skipping containers
        /// already linked to an equal one. Because FixEqual runs while iterating, an earlier
        /// container claims later duplicates first. For example, with [A, B, C] where C matches A,
        /// queries 0 and 1 are written, C is skipped, and C.TypeID later resolves through A.
        /// </summary>
        public void AddDataType(IList<DataTypeContainer> pTypes)
        {
            ISavedData pRequest;
            using (IDataSaver iSaver = _pWideTrackPC.CreateDataSaver(out pRequest))
            {
                int i = 0;
                foreach (DataTypeContainer pType in pTypes)
                {
                    pType.FixEqual(pTypes);
                    if (!pType.IsHaveEqual)
                    {
                        iSaver.WriteStartElement((WData)WData.Query);
                        iSaver.WriteAttribute((WData)WData.sProjectSection, (byte)RequestType.ptDataTypes);
                        iSaver.WriteAttribute((WData)WData.nQuery, i);
                        iSaver.WriteAttribute((WData)WData.sSignal, (byte)RequestSignal.AddComplexType);
                        iSaver.WriteAttribute((WData)WData.bSearchLike, pType._bSearchLike);
                        pType._pTypeInfo.Save(iSaver, pType._pAttrInfo);
                        iSaver.WriteEndElement();
                    }
                    // The index is advanced for skipped containers too, so nQuery always equals
                    // the container's position in pTypes.
                    i++;
                }
            }
            // The reply supplies an ID and the query index it answers, and the ID is stored in the
            // container at that index. The index has to be one written above, or the list indexer
            // throws.
            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
            {
                Guid vID;
                int nQuery;
                iLoader.GetAttribute((WData)NameTag.ID, out vID);
                iLoader.GetAttribute((WData)WData.nQuery, out nQuery);
                pTypes[nQuery]._pTypeInfo.vID = vID;
            });
        }


        /// <summary>
        /// The reply is ignored, and no cache entry is touched.
        /// </summary>
        public void RemoveDataType(Guid dataTypeGuid)
        {
            ISavedData pRequest;

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.RemoveDataType,
                (iSaver) => iSaver.WriteAttribute((WData)NameTag.ID, dataTypeGuid)
                );

            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) => { });
        }
        /// <summary>
        /// A cached ID returns the stored values without contacting the server. Otherwise only the
        /// first child tag named DataType is loaded. If there is none, attributeInfos stays null
        /// and the type info keeps its default values, and that result is still cached.
        /// </summary>
        public void GetDataType(Guid dataTypeGuid, out SCompoundTypeInfo dataTypeInfo, out SAttributeInfo[] attributeInfos)
        {
            if (_cash.ContainsKey(dataTypeGuid))
            {
                dataTypeInfo = _cash[dataTypeGuid]._pTypeInfo;
                attributeInfos = _cash[dataTypeGuid]._pAttrInfo;
                return;
            }

            ISavedData pRequest;
            SAttributeInfo[] pAttrInfo = null;
            SCompoundTypeInfo pTypeInfo = new SCompoundTypeInfo();

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.GetDataType,
                (iSaver) => iSaver.WriteAttribute((WData)NameTag.ID, dataTypeGuid)
                );

            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
            {
                foreach (IDataLoadTag iTag in iLoader.Tags)
                    if (iTag.Name == (NameTag)WData.DataType)
                    {
                        pTypeInfo.Load(iTag, out pAttrInfo);
                        break;
                    }
            });

            attributeInfos = pAttrInfo;
            dataTypeInfo = pTypeInfo;

            // A cache entry made here is always created with the search flag false.
            if (!_cash.ContainsKey(dataTypeGuid))
                _cash.Add(dataTypeGuid, new DataTypeContainer(pTypeInfo, pAttrInfo, false));
        }
        public bool IsTypeExsist(Guid dataTypeGuid)
        {
            ISavedData pRequest;
            // Stays false unless the reply sets the existence attribute.
            bool bRes = false;

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.IsTypeExsist,
                (iSaver) => iSaver.WriteAttribute((WData)NameTag.ID, dataTypeGuid)
                );

            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
            {
                iLoader.GetAttribute((WData)WData.bExsist, out bRes);
            });
            return bRes;
        }
        public Guid[] EnumRegistredTypes()
        {
            ISavedData pRequest;
            List<Guid> pRes = new List<Guid>();

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.EnumRegisteredTypes,
                (iSaver) => { }
                );

            // Each child tag of the reply contributes one ID, in tag order.
            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
            {
                Guid vID;
                foreach (IDataLoadTag iTag in iLoader.Tags)
                {
                    iTag.GetAttribute((WData)NameTag.ID, out vID);
                    pRes.Add(vID);
                }
            });

            return pRes.ToArray();
        }

        public void AddFunction(ref SFunction function)
        {
            // A ref parameter cannot be captured by a lambda, so the value is copied into a local
            // first. The function passed by reference is not updated afterwards.
            SFunction pFunc = function;
            ISavedData pRequest;

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.AddFunction,
                (iSaver) =>
                    pFunc.Save(iSaver)
                );

            // PokeData sends the request to the project server without waiting for or reading a
            // reply.
            _pWideTrackPC.GetProjectServer(_vProject).PokeData(pRequest);
        }
        public void SetFunction(ref SFunction function)
        {
            SFunction pFunc = function;
            ISavedData pRequest;

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.SetFunction,
                (iSaver) =>
                    pFunc.Save(iSaver)
                );

            _pWideTrackPC.GetProjectServer(_vProject).PokeData(pRequest);
        }
        public void GetFunctions(out SFunction[] functions)
        {
            SFunction sFunc;
            ISavedData pRequest;
            List<SFunction> pRes = new List<SFunction>();

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.GetFunctions,
                (iSaver) => { }
                );

            // Each child tag of the reply is turned into one SFunction, in tag order.
            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
           {
               foreach (IDataLoadTag iTag in iLoader.Tags)
               {
                   sFunc = new SFunction(iTag);
                   pRes.Add(sFunc);
               }
           });

            functions = pRes.ToArray();
        }
        /// <summary>
        /// Returns true only when the reply reports zero errors and has at least one child tag; the
        /// first tag becomes the function. In every other case nErr ends as 1, the method returns
        /// false, and function is a default SFunction. For example, a reply with nErrors 0 but no
        /// tags yields false.
        /// </summary>
        public bool GetFunctionByID(int ID, out SFunction function)
        {
            SFunction sFunc;
            ISavedData pRequest;
            int nErr = 0;

            pRequest = _pWideTrackPC.PrepareRquest(
                (byte)RequestType.ptDataTypes,
                (byte)RequestSignal.GetFunctionByID,
                (iSaver) => iSaver.WriteAttribute((WData)NameTag.Identifier, ID)
                );

            sFunc = new SFunction();
            _pWideTrackPC.DoRequest(_vProject, pRequest, (iLoader) =>
            {
                iLoader.GetAttribute((WData)WData.nErrors, out nErr);
                if (nErr == 0)
                    foreach (IDataLoadTag iTag in iLoader.Tags)
                    {
                        sFunc = new SFunction(iTag);
                        return;
                    }
                nErr = 1;
            });

            function = sFunc;

            return nErr == 0;
        }

        #endregion
    }
}
