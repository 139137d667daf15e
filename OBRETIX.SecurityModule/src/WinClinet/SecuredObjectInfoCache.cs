/*
 * Takes a serializable snapshot of an ISecurityActions object by copying its ID, name and actions
 * into a new instance; the factory returns null instead of a partial snapshot if reading the
 * source fails.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.Security;

namespace OBRETIX.SecurityModule.WinClinet
{
    [Serializable]
    public class SecuredObjectInfoCache : ISecurityActions
    {
        private Guid _id;
        private String _name;
        private ActionInfo[] _actionsList; 
    
        public IEnumerable<ActionInfo> Actions
        {
            get { return _actionsList; }
        }

        public Guid ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public static ISecurityActions CreateSecuredObjectCache(ISecurityActions securedObjectInfo)
        {
            SecuredObjectInfoCache soic = new SecuredObjectInfoCache();
            try
            {
                soic._id = securedObjectInfo.ID;
                soic._name = securedObjectInfo.Name;

                //создаем копии объектов
                List<ActionInfo> actionsList = new List<ActionInfo>(securedObjectInfo.Actions);
                soic._actionsList = actionsList.ToArray();
            }
            catch (Exception)
            {
                // Any exception, including one from a null source, makes the factory return null.
                soic = null;
            }
            
           
            return soic;
        }

        /// <summary>
        /// Hands out the same stored array that Actions exposes, not a new one.
        /// </summary>
        public void GetActionsList(out ActionInfo[] actionInfos)
        {
            actionInfos = _actionsList;
        }
    }
}
