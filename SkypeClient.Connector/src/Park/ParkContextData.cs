/*
 * Holds the state of one park operation: a status, the caller, and optionally an orbit label, a
 * retrieve URI and the contact the call is parked for. Each constructor sets a different subset of
 * these values, and any property it does not set stays null. After construction only Status can
 * change, through UpdateStatus.
 */
using Contracts.Skype_Connector.Interfaces;

namespace SkypeClient.Connector.Park
{
    class ParkContextData
    {
        /// <summary>
        /// The only mutable property; the private setter means outside code changes it only through
        /// UpdateStatus.
        /// </summary>
        public ParkStatus Status{get;private set;}
        public string Caller{get;}
        public string FriendlyOrbit{get;}
        public string SafeRetrieveUri{get;}
        public ISkypeContact ParkForContact{ get; }

        /// <summary>
        /// FriendlyOrbit, SafeRetrieveUri and ParkForContact stay null with this constructor.
        /// </summary>
        public ParkContextData(ParkStatus status, string caller)
        {
            Status = status;
            Caller = caller;
        }

        public ParkContextData(ParkStatus status, string caller, string friendlyOrbit, string safeRetrieveUri)
        {
            Status = status;
            Caller = caller;
            FriendlyOrbit = friendlyOrbit;
            SafeRetrieveUri = safeRetrieveUri;
        }

        public ParkContextData(ParkStatus status, string caller, ISkypeContact parkForContact)
        {
            Status = status;
            Caller = caller;
            ParkForContact = parkForContact;
        }

        public ParkContextData(ParkStatus status, string caller, string safeRetrieveUri, ISkypeContact parkForContact)
        {
            Status = status;
            Caller = caller;
            SafeRetrieveUri = safeRetrieveUri;
            ParkForContact = parkForContact;
        }

        public ParkContextData(ParkStatus status, string caller, string friendlyOrbit, string safeRetrieveUri, ISkypeContact parkForContact)
        {
            Status = status;
            Caller = caller;
            FriendlyOrbit = friendlyOrbit;
            SafeRetrieveUri = safeRetrieveUri;
            ParkForContact = parkForContact;
        }

        public void UpdateStatus(ParkStatus newStatus)
        {
            Status = newStatus;
        }
        
        public override string ToString()
        {
            // FriendlyOrbit is left out of this text, and any null value prints as nothing between
            // its brackets.
            return string.Format("Status:<{0}> Caller:<{1}> SafeRetrieveUri:<{2}> ParkForContact:<{3}>", Status, Caller, SafeRetrieveUri, ParkForContact);
        }
    }
}
