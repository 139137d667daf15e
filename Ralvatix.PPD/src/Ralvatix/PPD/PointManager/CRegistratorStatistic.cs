/*
 * Reports how many variant and string slots are in use by querying the two registrator singletons.
 */
namespace Ralvatix.PPD.PointManager
{
    public class CRegistratorStatistic
    {
        public int GetVariantCount()
        {
            return CVariantRegistrator.Instance.GetTotalVariantUse();
        }

        public int GetStringCount()
        {
            return CStringRegistrator.Instance.GetTotalVariantUse();
        }
    }
}
