/*
 * Gives the generic algorithm base its default answers for the algorithm interface members. Inputs
 * and outputs come straight from the Inputs and Outputs collections. Tag and storage queries
 * return new empty lists, dictionaries or strings, and lookups by id return null. Action, unload
 * and delete members do nothing, and DeleteTag reports false, until a derived algorithm overrides
 * the virtual members it supports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.Algorithms;
using Ralvatix.TDS.Tools.Algorithms.Data;

namespace Ralvatix.PPD.Components.Algorithms
{
    /// <summary>
    /// Члены IAlgorithm/IAlgorithmDescriptor: алгоритм PPD не хранит тегов в SQL-хранилище,
    /// алгоритм конкретного типа переопределяет нужные
    /// </summary>
    public abstract partial class CAlgorithm<TInputStrategy, TOutputStrategy, TRegisterStrategy>
    {
        public IEnumerable GetInputs()
        {
            // The result of Inputs.GetList is returned as is, with no copy made here.
            return Inputs.GetList();
        }

        public IEnumerable GetOutputs()
        {
            return Outputs.GetList();
        }

        public IAlgorithmExtensionsCollection Extensions
        {
            // Null rather than an empty collection, so callers must check before enumerating.
            get { return null; }
        }

        public virtual object GetService(Type serviceType)
        {
            // The algorithm itself is returned for any type it is assignable to; for example,
            // typeof(object) gives this and an unrelated type gives null. A null serviceType
            // throws NullReferenceException.
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        /// <summary>
        /// No action is handled by default.
        /// </summary>
        public virtual void ExecuteAction(AlgorithmAction action)
        {
        }

        public virtual void Unload()
        {
        }

        public virtual string GetSqlKeeperConnectionString()
        {
            // An empty string, never null, is returned when no connection string is given.
            return string.Empty;
        }

        public virtual List<string> GetTagsName()
        {
            // A new empty collection is built on each call, so a caller may fill the result
            // without affecting later calls.
            return new List<string>();
        }

        public virtual List<string> GetTagsDBName()
        {
            return new List<string>();
        }

        public virtual Dictionary<string, string> GetTagsNames()
        {
            return new Dictionary<string, string>();
        }

        public virtual Dictionary<string, string> GetTagsDbNames()
        {
            return new Dictionary<string, string>();
        }

        public virtual Dictionary<string, DateTime> GetTagsTimeStamp()
        {
            return new Dictionary<string, DateTime>();
        }

        public virtual Dictionary<string, bool> GetTagsIsTrend()
        {
            return new Dictionary<string, bool>();
        }

        public virtual Dictionary<string, bool> GetTagsIsSave()
        {
            return new Dictionary<string, bool>();
        }

        public virtual string GetStorageVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Null is returned for every id, whether known or not.
        /// </summary>
        public virtual object GetOutputFromProcCells(Guid id)
        {
            return null;
        }

        public virtual object GetInputFromProcCells(Guid id)
        {
            return null;
        }

        public virtual void DeleteInputs(List<Guid> unlinkedInputs)
        {
        }

        /// <summary>
        /// False reports that no tag was deleted.
        /// </summary>
        public virtual bool DeleteTag(string cTagName)
        {
            return false;
        }
    }
}
