/*
 * Identifies one attribute by object path, tag name and attribute name, and gives that three-part
 * key value equality so it can be compared and hashed field by field.
 */
namespace Ralvatix.ObjectModel.HistoricalService
{
    public struct AttributeInfo
    {
        #region Public Fields

        public readonly string ObjectPath;
        public readonly string TagName;
        public readonly string AttributeName;

        #endregion

        #region Constructors

        public AttributeInfo(string objectPath, string tagName, string attributeName)
        {
            ObjectPath = objectPath;
            TagName = tagName;
            AttributeName = attributeName;
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // For example, "Pump1", "Speed" and "Value" give "Pump1.Speed.Value".
            return string.Format("{0}.{1}.{2}", ObjectPath, TagName, AttributeName);
        }

        public override bool Equals(object obj)
        {
            // The type check rejects any boxed object that is not an AttributeInfo before the cast
            // below.
            if (obj == null || obj.GetType() != GetType()) return false;

            var info = (AttributeInfo) obj;
            return ObjectPath.Equals(info.ObjectPath) && TagName.Equals(info.TagName) &&
                   AttributeName.Equals(info.AttributeName);
        }

        public override int GetHashCode()
        {
            return ObjectPath.GetHashCode() ^ TagName.GetHashCode() ^ AttributeName.GetHashCode();
        }

        #endregion

        #region Operators

        public static bool operator ==(AttributeInfo left, AttributeInfo right)
        {
            // This resolves to the static object.Equals, which boxes both operands and reaches the
            // Equals override above.
            return Equals(left, right);
        }

        public static bool operator !=(AttributeInfo left, AttributeInfo right)
        {
            // Defined through == so the two operators never disagree.
            return !(left == right);
        }

        #endregion
    }
}
