/*
 * Contract the host uses to drive a component: edit sessions identified by GUIDs, loading settings
 * from a string, start, stop and soft stop with the acting user, verification, and reporting run
 * state and type ID.
 */
using System;
using System.Xml;

namespace Ralvatix.PPD
{
    /// <summary>
    /// Интерфейс взаимодействия с компонентом
    /// </summary>
    public interface IComponent
    {
        void AllowEdit(EEditionOptions nEditionType, XmlTextWriter xwriter, out Guid vEditSateID);
        bool ApplyEdit(Guid nUserID, Guid nSessionID, EEditionOptions nEditOptions, String pData, out Guid vUserDenyEdit);
        void LoadSettings(String pData);
        void BeforeDelete(Guid vUserID);
        void SoftStop();
        void Start(Guid vUserID);
        void Stop(Guid vUserID);
        void Verify();
        bool VerifyEditSession(Guid vSessionID);
        bool IsRun();
        Guid GetComponentTypeID();
    }
}
