// Stand-in for the WideTrack server's file database (the server program is not in the repository):
// saving modules that keep a module's records, transaction elements that change them, and the access
// object a module loads from. Records are kept as BIN data in memory for the life of the server object.
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;

namespace WT.DataBase.Setting
{
    public enum ESaveCellOp
    {
        Insert,
        Modify,
        Delete,
        Erase
    }

    /// <summary>One change of a saving module's records.</summary>
    public class TransactionElement
    {
        public Guid Module;
        public ESaveCellOp OperationType;
        public Stream Data;
    }

    /// <summary>A change of a record found by its parent and its own id.</summary>
    public class TransactionElementDoubleIndexed : TransactionElement
    {
        public Guid ParentID;
        public Guid ID;
    }

    public interface ISavingModule
    {
        Guid ID { get; }
        string StorageName { get; }
        void Apply(TransactionElement element);
    }

    public interface IOBDSavingModule
    {
        Guid ID { get; }
        string Name { get; }
    }

    /// <summary>Records indexed by parent id and record id.</summary>
    public abstract class DoubleIndexedSavingModule : ISavingModule
    {
        private readonly Dictionary<Guid, Dictionary<Guid, byte[]>> _records = new Dictionary<Guid, Dictionary<Guid, byte[]>>();

        public abstract Guid ID { get; }
        public abstract string StorageName { get; }

        public void Apply(TransactionElement element)
        {
            TransactionElementDoubleIndexed e = (TransactionElementDoubleIndexed)element;
            Dictionary<Guid, byte[]> parent;
            if (!_records.TryGetValue(e.ParentID, out parent))
                _records[e.ParentID] = parent = new Dictionary<Guid, byte[]>();
            switch (e.OperationType)
            {
                case ESaveCellOp.Insert:
                case ESaveCellOp.Modify:
                    MemoryStream copy = new MemoryStream();
                    e.Data.Position = 0;
                    e.Data.CopyTo(copy);
                    parent[e.ID] = copy.ToArray();
                    break;
                default:
                    parent.Remove(e.ID);
                    break;
            }
        }

        public IEnumerable<TransactionElementDoubleIndexed> EnumDBElements(Guid parentID)
        {
            Dictionary<Guid, byte[]> parent;
            if (!_records.TryGetValue(parentID, out parent))
                yield break;
            foreach (KeyValuePair<Guid, byte[]> record in parent)
            {
                TransactionElementDoubleIndexed e = new TransactionElementDoubleIndexed();
                e.Module = ID;
                e.ParentID = parentID;
                e.ID = record.Key;
                e.OperationType = ESaveCellOp.Insert;
                e.Data = new MemoryStream(record.Value);
                yield return e;
            }
        }
    }

    /// <summary>Operative records (sessions and the like) indexed by id, written straight by the module.</summary>
    public abstract class IndexedOBDSavingModule : IOBDSavingModule
    {
        private readonly Dictionary<Guid, byte[]> _records = new Dictionary<Guid, byte[]>();

        public abstract Guid ID { get; }
        public abstract string Name { get; }

        public void SetDBElement(Guid id, CreateRequestDelegete write)
        {
            using (Stream data = BINSavedData.SaveTo(write))
            {
                MemoryStream copy = new MemoryStream();
                data.CopyTo(copy);
                _records[id] = copy.ToArray();
            }
        }

        public IEnumerable<IDataLoadTag> EnumDBElements()
        {
            foreach (byte[] record in new List<byte[]>(_records.Values))
                using (BINSavedData data = new BINSavedData(new MemoryStream(record)))
                using (BINDataLoader loader = new BINDataLoader(data))
                    foreach (IDataLoadTag tag in loader.RootTag.Tags)
                        yield return tag;
        }
    }

    /// <summary>The server's database as a module loads from it: its saving modules by id.</summary>
    public class FileDataBaseLoadAccess
    {
        private readonly Dictionary<Guid, ISavingModule> _savingModules = new Dictionary<Guid, ISavingModule>();
        private readonly Dictionary<Guid, IOBDSavingModule> _obdSavingModules = new Dictionary<Guid, IOBDSavingModule>();

        public void AddSavingModule(ISavingModule module)
        {
            if (module != null && !_savingModules.ContainsKey(module.ID))
                _savingModules.Add(module.ID, module);
        }

        public void AddOBDSavingModule(IOBDSavingModule module)
        {
            if (module != null && !_obdSavingModules.ContainsKey(module.ID))
                _obdSavingModules.Add(module.ID, module);
        }

        public ISavingModule GetSavingModuleByID(Guid id)
        {
            ISavingModule module;
            _savingModules.TryGetValue(id, out module);
            return module;
        }

        public IOBDSavingModule GetOBDSavingModuleByID(Guid id)
        {
            IOBDSavingModule module;
            _obdSavingModules.TryGetValue(id, out module);
            return module;
        }
    }
}
