/*
 * Pairs an integer command code with the object it targets, as a plain mutable value.
 */
namespace Ralvatix.TDS.Tools
{
    public struct SMessageCommand
    {
        public int m_nCommand;
        public object m_oTarget;

        public SMessageCommand(int nCommand, object oTarget)
        {
            m_nCommand = nCommand;
            m_oTarget = oTarget;
        }
    }
}
