/*
 * Holds one process-wide RegInfo that forwards each property to the IRegInfo handed to Init, and
 * can write those values as a RegInfo element. Init must run once before Instance is used; until
 * then Instance is null, and a second Init throws.
 */
using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.TDS.Tools {
    public class RegInfo {
        /// <summary>
        /// Set only by Init and stays null until then.
        /// </summary>
        private static RegInfo s_instance;

        #region Specific

        /// <summary>
        /// Every property reads through to this object on each access; nothing is cached here.
        /// </summary>
        readonly IRegInfo _regInfo;

        private RegInfo(IRegInfo regInfo) {
            _regInfo = regInfo;
        }

        public static RegInfo Instance {
            get { return s_instance; }
        }

        public string RegistrationKey {
            get { return _regInfo.RegistrationKey; }
        }

        public string RegistrationInfo {
            get { return _regInfo.RegistrationInfo; }
        }

        public string Name {
            get { return _regInfo.Name; }
        }

        public int Points {
            get { return _regInfo.Points; }
        }

        public string HardwareID {
            get { return _regInfo.HardwareID; }
        }

        public DateTime KeyExpirationDate {
            get { return _regInfo.KeyExpirationDate; }
        }

        public bool IsTrial {
            get { return _regInfo.IsTrial; }
        }

        public int TrialTotal {
            get { return _regInfo.TrialTotal; }
        }

        public int TrialLeft {
            get { return _regInfo.TrialLeft; }
        }

        public bool IsHardwareKey {
            get { return _regInfo.IsHardwareKey; }
        }

        public bool IsProtect {
            get { return _regInfo.IsProtect; }
        }

        public bool IsHardwareKeyFail {
            get { return _regInfo.IsHardwareKeyFail; }
        }

        public int HardwareKeyFailTotal {
            get { return _regInfo.HardwareKeyFailTotal; }
        }

        public int HardwareKeyFailLeft {
            get { return _regInfo.HardwareKeyFailLeft; }
        }

        public bool IsProjectsStopped {
            get { return _regInfo.IsProjectsStopped; }
        }

        public bool IsUseSurveyModule {
            get { return _regInfo.IsUseSurveyModule; }
        }

        #endregion

        public static void Init(IRegInfo regInfo) {
            // Only the first call stores regInfo; later calls throw ApplicationException and the
            // first instance stays in place.
            if(s_instance == null) {
                s_instance = new RegInfo(regInfo);
            } else {
                throw new ApplicationException("Class RegInfo already exist.");
            }
        }

        public void SaveData(IDataSaver iSaver) {
            // A null saver writes nothing and raises no error.
            if(iSaver == null) {
                return;
            }
            iSaver.WriteStartElement(TagName.RegInfo);

            // Attributes go out in a fixed order inside one RegInfo element, each read straight
            // from the wrapped object.
            iSaver.WriteAttribute(TagName.RegistrationKey, _regInfo.RegistrationKey);
            iSaver.WriteAttribute(TagName.RegistrationInfo, _regInfo.RegistrationInfo);
            iSaver.WriteAttribute(348, _regInfo.Name);
            iSaver.WriteAttribute(TagName.POINTS, _regInfo.Points);
            iSaver.WriteAttribute(TagName.HardwareID, _regInfo.HardwareID);
            iSaver.WriteAttribute(TagName.KeyExpirationDate, _regInfo.KeyExpirationDate);
            iSaver.WriteAttribute(TagName.IsTrial, _regInfo.IsTrial);
            iSaver.WriteAttribute(TagName.TrialTotal, _regInfo.TrialTotal);
            iSaver.WriteAttribute(TagName.TrialLeft, _regInfo.TrialLeft);
            iSaver.WriteAttribute(TagName.IsHardwareKey, _regInfo.IsHardwareKey);
            iSaver.WriteAttribute(TagName.IsProtect, _regInfo.IsProtect);
            iSaver.WriteAttribute(TagName.IsHardwareKeyFail, _regInfo.IsHardwareKeyFail);
            iSaver.WriteAttribute(TagName.HardwareKeyFailTotal, _regInfo.HardwareKeyFailTotal);
            iSaver.WriteAttribute(TagName.HardwareKeyFailLeft, _regInfo.HardwareKeyFailLeft);
            iSaver.WriteAttribute(TagName.IsUseSurveyModule, _regInfo.IsUseSurveyModule);

            iSaver.WriteEndElement();
        }
    }
}
