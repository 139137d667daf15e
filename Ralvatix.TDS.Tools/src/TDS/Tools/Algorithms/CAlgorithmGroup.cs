/*
 * Abstract base for a named algorithm group with a Guid identity and an edit state, stored through
 * the IDataLoadTag and IDataSaver interfaces. SaveXML opens one algorithm-group element, writes
 * name, ID and edit state as attributes, and then lets the subclass add its own content through
 * SaveCustomSettings before the element is closed. LoadXML reads the name and ID and then calls
 * LoadCustomSettings.
 */
using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools.Algorithms
{
    /// <summary>
    /// Summary description for CAlgorithmGroup.
    /// </summary>
    public abstract class CAlgorithmGroup : IName
    {
        //--------------------------------------------------------------------------------
        #region голубые бордюры :)

        private string m_sName = string.Empty;
        private Guid m_vID     = Guid.Empty;

        public CAlgorithmGroup( string sName, Guid vID )
        {
            m_sName = sName;
            m_vID   = vID;
        }    

        //--------------------------------------------------------------------------------
        // [Properties Text]
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }
        
        public Guid ID
        {
            get { return m_vID; }
            set { m_vID = value; }
        }

        protected EEditState m_nEdit;
  
        /// <summary>
        /// Only name and ID are read here, so after loading m_nEdit keeps whatever value it already
        /// held.
        /// </summary>
        public void LoadXML( IDataLoadTag iLoader )
        {
            iLoader.GetAttribute  ( (int)EAttribute.eName            , out m_sName );           
            iLoader.GetAttribute  ( (int)EAttribute.eID              , out m_vID   );
	
	        LoadCustomSettings( iLoader );
        }

        public void SaveXML( IDataSaver iSaver )
        {
	        iSaver.WriteStartElement        ( (int)ETag.eAlgorithmGroup );
            iSaver.WriteAttribute           ( (int)EAttribute.eName,            m_sName );
            iSaver.WriteAttribute           ( (int)EAttribute.eID,              m_vID   );
            iSaver.WriteAttribute           ( (int)EAttribute.eEditState,       (int)m_nEdit  );
                                            	        
	        // Runs after the base attributes and before WriteEndElement, so whatever the subclass
	        // writes ends up inside this group element.
	        SaveCustomSettings( iSaver );
                                            	        
	        iSaver.WriteEndElement          ();
        }
        
        protected abstract void LoadCustomSettings(IDataLoadTag iLoader);
        protected abstract void SaveCustomSettings(IDataSaver iSaver);

        public EEditState EditState
        {
            get { return m_nEdit; }
			set
			{
				// Once the state is Create, every later assignment is ignored and the group stays
				// in Create.
				if (m_nEdit != EEditState.Create)
					m_nEdit = value;
			}
        }
        #endregion    	
    }

}
