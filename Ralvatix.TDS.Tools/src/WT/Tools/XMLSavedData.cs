/*
 * Holds an XML document as a string, with helpers that read it through XMLDataLoader or build it
 * through XMLDataSaver using delegates supplied by the caller.
 */
namespace Ralvatix.WT.Tools
{
    public class XMLSavedData : ISavedData 
    {
        public XMLSavedData()
        {
        }

        public XMLSavedData(string pData)
        {
            this._mXML = pData;
        }

        public void Dispose()
        {
            this._mXML = null;
        }

        public string Value
        {
            get { return _mXML; }
            set { _mXML = value; }
        }

        public ESavedDataType GetDataType()
        {
            return ESavedDataType.XMLData;
        }
      
        /// <summary>
        /// pFunc is called for each top-level tag under the loader's root.
        /// </summary>
        public static void LoadFrom(string pData, DoRequestDelegete pFunc)
        {
            using(var pLoader = new XMLDataLoader(new XMLSavedData(pData)))
            {
                foreach (var iTag in pLoader.RootTag.Tags)
                    pFunc(iTag);
            }
        }

        /// <summary>
        /// Value is read after the using block disposes the saver, since the saver fills it only in
        /// Dispose. Disposing pData afterwards clears its field, but sResult still holds the
        /// string.
        /// </summary>
        public static string SaveTo(CreateRequestDelegete pFunc)
        {
            string sResult;
            ISavedData pData = null;
            try
            {
                using (var pSaver = new XMLDataSaver(out pData))
                    pFunc(pSaver);
                sResult = ((XMLSavedData)pData).Value;
            }
            finally
            {
                if (pData != null)
                    pData.Dispose();
            }
            return sResult;
        }

        private string _mXML = string.Empty;
    }
}
