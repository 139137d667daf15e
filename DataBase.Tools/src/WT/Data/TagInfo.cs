/*
 * Adapts a KeeperTag for use as a DBObject<int>: the two last-point IDs and the code pass straight
 * through to the wrapped tag, and the object's ID is copied from tag.ID at construction.
 */
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.WT.Data
{
    public class TagInfo : Tools.Data.DBObject<int>
    {
        public long IDLastPoint
        {
            get { return KeeperTagInfo.IdLastPoint; }
            set { KeeperTagInfo.IdLastPoint = value; }
        }
        public long IDLastPointODB 
        { 
            get { return KeeperTagInfo.IdLastPointOdb; }
            set { KeeperTagInfo.IdLastPointOdb = value; }
        }
        public string Code
        {
            get { return KeeperTagInfo.Code; } 
        }
        public KeeperTag KeeperTagInfo
        {
            get; 
            private set;
        }

        public TagInfo(KeeperTag tag)
        {
            // A null tag is rejected before any property can read it.
            Constraints.CheckNotNull(tag, "tag");
            KeeperTagInfo = tag;
            SetIDValue(tag.ID);
            
        }

        protected override bool CanSetIDValue
        {
            get { return true; }
        }
    }
}
