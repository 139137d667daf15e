using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
    /// <summary>
    /// Encapsulates the browse position for the members of an area.
    /// </summary>
    [Serializable]
    public class BrowsePosition : IBrowsePosition, IDisposable, ICloneable
    {
        #region Constructors
        /// <summary>
        /// Holds what is needed to go on browsing one area: its ID, browse type, filter and open
        /// enumerator.
        /// </summary>
        public BrowsePosition(
            string areaID,
            OPCAEBrowseType browseType,
            string browseFilter,
            UCOMIEnumString enumerator)
        {
            AreaID = areaID;
            BrowseType = browseType;
            BrowseFilter = browseFilter;
            Enumerator = enumerator;
        }
        #endregion

        #region Public Properties
        public string AreaID { get; private set;}
        /// <summary>
        /// The only property that can be replaced after construction; the other three stay fixed.
        /// </summary>
        public UCOMIEnumString Enumerator{ get;  set;}
        public OPCAEBrowseType BrowseType { get; private set;}
        public string BrowseFilter { get; private set; }		
        #endregion

        #region Public Methods
        /// <summary>
        /// Releases nothing, Enumerator included.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Makes a shallow copy of the object.
        /// </summary>
        /// <returns>A new object with same set of properties.</returns>
        public virtual object Clone()
        {
            // The copy shares the same Enumerator object, so reading through either copy advances
            // both.
            return this.MemberwiseClone();
        }
        #endregion
    }
}
