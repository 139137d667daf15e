/*
 * Collects the integer names that shared types give to tags and attributes in saved documents.
 * Each is an alias of an EDefault number, grouped by the data it belongs to. Because the values
 * are const, the compiler copies them into every assembly that uses them, so a change here takes
 * effect there only after those assemblies are rebuilt.
 */
namespace Ralvatix.WT.Tools
{
    /// <summary>
    /// Names of the tags and attributes that the shared types write, as numbers of the
    /// <see cref="DefaultNamespace"/> name table (see <see cref="EDefault"/>).
    /// </summary>
    public class TagName
    {
        /// <summary>Корневой тег документа, его пишут BINDataSaver и XMLDataSaver.</summary>
        public const int Document = EDefault.RootEntry;

        /// <summary>
        /// AttributeName.ID and AttributeName.Name use the same EDefault numbers, so a tag name and
        /// an attribute name can coincide.
        /// </summary>
        public const int ID = EDefault.ID;
        public const int Name = EDefault.Name;
        /// <summary>
        /// Names a different EDefault member than Name; keep the letter case when choosing between
        /// the two.
        /// </summary>
        public const int NAME = EDefault.NAME;
        public const int Type = EDefault.Type;
        public const int TypeName = EDefault.TypeName;
        public const int AssemblyName = EDefault.AssemblyName;
        public const int LongString = EDefault.LongString;
        public const int ReadOnly = EDefault.ReadOnly;

        // Алгоритмы: те же имена, что пишет CAlgorithmPrototype.GetPrototype(XmlTextWriter)
        public const int m_name = EDefault.m_name;
        /// <summary>
        /// The C# names differ from the EDefault members they take: m_idAlg uses vID and m_iconName
        /// uses sIcon.
        /// </summary>
        public const int m_idAlg = EDefault.vID;
        public const int m_iconName = EDefault.sIcon;
        public const int nType = EDefault.nType;
        public const int vDataTypeID = EDefault.vDataTypeID;
        public const int Inputs = EDefault.Inputs;
        public const int Input = EDefault.Input;
        public const int Outputs = EDefault.Outputs;
        public const int Output = EDefault.Output;
        /// <summary>
        /// AttributeName.UserID uses the same EDefault number.
        /// </summary>
        public const int User = EDefault.User;

        // Компоненты
        public const int ComponentInfo = EDefault.ComponentInfo;
        public const int ComponentType = EDefault.ComponentType;
        public const int ComponentSourceType = EDefault.ComponentSourceType;
        public const int ComponentSourceName = EDefault.ComponentSourceName;
        public const int CompStructUnitName = EDefault.CompStructUnitName;

        // События
        public const int SEventInfo = EDefault.SEventInfo;
        public const int DateTime = EDefault.DateTime;
        public const int Text = EDefault.Text;
        /// <summary>
        /// AttributeName.SessionID has the same value.
        /// </summary>
        public const int SessionID = EDefault.SessionID;
        public const int AppName = EDefault.AppName;
        public const int Serious = EDefault.Serious;
        public const int EventID = EDefault.EventID;

        // Безопасность
        public const int Role = EDefault.Role;
        public const int Session = EDefault.Session;
        /// <summary>
        /// Uses EDefault.Action, not a member named after ActionPermission.
        /// </summary>
        public const int ActionPermission = EDefault.Action;

        // Регистрационная информация
        public const int RegInfo = EDefault.RegInfo;
        public const int RegistrationKey = EDefault.RegistrationKey;
        public const int RegistrationInfo = EDefault.RegistrationInfo;
        public const int POINTS = EDefault.POINTS;
        /// <summary>
        /// Takes EDefault.HardwareId; the letter case differs between the two names.
        /// </summary>
        public const int HardwareID = EDefault.HardwareId;
        public const int KeyExpirationDate = EDefault.KeyExpirationDate;
        public const int IsTrial = EDefault.IsTrial;
        public const int TrialTotal = EDefault.TrialTotal;
        public const int TrialLeft = EDefault.TrialLeft;
        public const int IsHardwareKey = EDefault.IsHardwareKey;
        public const int IsProtect = EDefault.IsProtect;
        public const int IsHardwareKeyFail = EDefault.IsHardwareKeyFail;
        public const int HardwareKeyFailTotal = EDefault.HardwareKeyFailTotal;
        public const int HardwareKeyFailLeft = EDefault.HardwareKeyFailLeft;
        public const int IsUseSurveyModule = EDefault.IsUseSurveyModule;
    }
}
