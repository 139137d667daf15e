/*
 * Maps numeric IDs from SysMessages and SysMessageParams to localised texts in the project
 * resources, for use by the system log. Any ID that matches no known value yields the literal
 * "Invalid".
 */
using System;
using Ralvatix.PPD;
using Ralvatix.PPD.Properties;

namespace SysLogSupport
{
    /// <summary>
    /// Получение текстов системных сообщений
    /// </summary>
    public class GetSysMessages
    {
        public String GetMessage(Int32 nID)
        {
            // Casting an int with no matching enum member is allowed in C#, so unknown IDs reach
            // the default branch.
            switch ((SysMessages)nID)
            {
                case SysMessages.LoadPPD:
                    return Resources.Msg_LoadPPD;
                case SysMessages.StartPPD:
                    return Resources.Msg_StartPPD;
                default:
                    return "Invalid";
            }
        }

        public String GetParamName(Int32 nID)
        {
            // Only SysMessageParams.User has a text.
            if ((SysMessageParams)nID == SysMessageParams.User)
                return Resources.User;

            return "Invalid";
        }
    }
}
