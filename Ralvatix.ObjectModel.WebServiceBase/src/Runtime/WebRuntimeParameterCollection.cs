/*
 * Wraps a runtime parameter list and exposes filtered views by direction: Input, Output, the list
 * without the return parameter, and the return parameter itself. Each view is an internal subclass
 * that can clear, read or write the raw InnerValue of its parameters by position, which lets a
 * call's argument values move as a plain object array.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using Ralvatix.Tools.Base;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;

#endregion

namespace Ralvatix.ObjectModel.WebServiceBase.Runtime
{
    /// <summary>
    /// Every item must be a WebSvcRuntimeParameter; each method below casts to it and throws
    /// InvalidCastException for any other implementation.
    /// </summary>
    internal class WebRuntimeParameterReadonlyCollectionImpl : WebRuntimeParameterReadonlyCollection
    {
        internal WebRuntimeParameterReadonlyCollectionImpl(IList<IWebSvcRuntimeParameter> items) : base(items) {}

        internal void ResetInnerValues()
        {
            for (int i = 0; i < this.Count; i++)
            {
                ((WebSvcRuntimeParameter)Items[i]).InnerValue = null;
            }
        }

        internal object[] ToArrayFromInnerValues()
        {
            object[] result = new object[this.Count]; 
            for (int i = 0; i < this.Count; i++)
            {
                result[i] = ((WebSvcRuntimeParameter)Items[i]).InnerValue;
            }
            return result;
        }

        /// <summary>
        /// Returns false and changes nothing when source is null or its length differs from Count;
        /// for three parameters a two-element array is rejected, while a three-element array sets
        /// parameter i from source[i].
        /// </summary>
        internal bool FromArrayToInnerValues(object[] source)
        {
            if (source == null || source.Length != this.Count)
            {
                return false;
            }
            for (int i = 0; i < this.Count; i++)
            {
                ((WebSvcRuntimeParameter)Items[i]).InnerValue = source[i];
            }
            return true;
        }
    }

    public class WebRuntimeParameterCollection : NativeItemReadOnlyCollection<IWebSvcRuntimeParameter, SingleThreadSynchronizer>, IWebSvcRuntimeParameterCollection
    {

        public WebRuntimeParameterCollection(IList<IWebSvcRuntimeParameter> items)
            : base(items)
        {
        }

        /// <summary>
        /// Ref parameters appear in both Input and Output. Each get builds a new list, so later
        /// changes to this collection's membership do not reach a view already returned.
        /// </summary>
        public WebRuntimeParameterReadonlyCollection Input
        {
            get
            {
                return new WebRuntimeParameterReadonlyCollectionImpl(
                    this.ToArray().Where(item => (item.Direction == WebParameterDirection.In || item.Direction == WebParameterDirection.Ref)).ToList());
            }
        }

        public WebRuntimeParameterReadonlyCollection Output
        {
            get
            {
                return new WebRuntimeParameterReadonlyCollectionImpl(
                    this.ToArray().Where(item => (item.Direction == WebParameterDirection.Out || item.Direction == WebParameterDirection.Ref)).ToList());
            }
        }

        public WebRuntimeParameterReadonlyCollection WithoutReturn
        {
            get
            {
                return new WebRuntimeParameterReadonlyCollectionImpl(
                    this.ToArray().Where(item => (item.Direction != WebParameterDirection.Return)).ToList());
            }
        }

        public IWebSvcRuntimeParameter Return
        {
            get
            {
                // Uses the base Find to take the first parameter whose direction is Return.
                return Find(item => item.Direction == WebParameterDirection.Return);
            }
        }
    }
}
