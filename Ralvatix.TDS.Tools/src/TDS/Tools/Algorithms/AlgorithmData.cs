/*
 * Declares the contracts for algorithms. A descriptor identifies an algorithm by a Guid and a
 * settable name, and supplies its prototype, its input and output enumerations and its extensions.
 * A full algorithm adds settings and intermediate-data persistence, action dispatch, tag metadata
 * queries and cleanup. A separate strategy turns arrays of input and output names into renamed
 * arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.Algorithms.Data;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.Algorithms
{
    /// <summary>
    /// Inherits IServiceProvider, so every descriptor must also answer GetService(Type) lookups.
    /// </summary>
    public interface IAlgorithmDescriptor : IServiceProvider
    {
        Guid ID { get; }
        string Name { get; set; }
        
        IAlgorithmPrototype GetPrototype();
        IEnumerable GetOutputs();
        IEnumerable GetInputs();
        IAlgorithmExtensionsCollection Extensions { get; }
    }

    public interface INamingOperationStrategy
    {
        /// <summary>
        /// The renamed names come back through the out array, so the array passed in is not what
        /// the caller reads afterwards.
        /// </summary>
        void RenameInputs(string[] pNamesBefore, out string[] pNamesAfter);
        void RenameOutputs(string[] pNamesBefore, out string[] pNamesAfter);

    }

    public interface IAlgorithm : IAlgorithmDescriptor
    {
        void SaveSettings(IDataSaver iSaver);

        void ExecuteAction(Ralvatix.TDS.Tools.Algorithms.Data.AlgorithmAction action);
        void BeforeDelete();

        void SaveIntermediateData(IDataSaver iSaver);
        void LoadIntermediateData(IDataLoadTag iLoader);
        void Unload();

        string GetSqlKeeperConnectionString();
        List<string> GetTagsName();
        List<string> GetTagsDBName();
        Dictionary<string, string> GetTagsNames();
        Dictionary<string, string> GetTagsDbNames();
        Dictionary<string, DateTime> GetTagsTimeStamp();
        Dictionary<string, bool> GetTagsIsTrend();
        Dictionary<string, bool> GetTagsIsSave();
        string GetStorageVersion();
        object GetOutputFromProcCells(Guid id);
        object GetInputFromProcCells(Guid id);

        void DeleteInputs(List<Guid> unlinkedInputs);
        bool DeleteTag(string cTagName);
    }
}
