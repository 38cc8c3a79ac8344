/*
 * Pairs two call references and, given either one, returns the other; a reference that matches
 * neither yields CallRef.None.
 */
using Contracts;

namespace Call.Manager.InactiveCallManager
{
    internal class SupervisedTransferCall
    {
        private readonly CallRef m_primary;
        private readonly CallRef m_consultative;

        public SupervisedTransferCall(CallRef primary, CallRef consultative)
        {
            m_primary = primary;
            m_consultative = consultative;
        }

        /// <summary>
        /// The primary is compared first, so if both fields hold the same reference, the
        /// consultative one is returned.
        /// </summary>
        public CallRef GetOtherCall(CallRef callRef)
        {
            if (m_primary == callRef)
            {
                return m_consultative;
            }

            if (m_consultative == callRef)
            {
                return m_primary;
            }

            return CallRef.None;
        }
    }
}
