/*
 * Turns a contact endpoint into an entry that can be shown and clicked: the endpoint type picks a
 * resource key for the label and a sort priority, the address goes through AddressFormatter, and
 * the supplied action runs when the entry is used. The static helpers classify endpoint types for
 * callers that filter endpoints, such as the detailed-contact view.
 */
using System;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;
using Utilities;

namespace Call.Manager.Call_Repository
{
    internal class UIActionableEndpoint : IUIActionableEndpoint
    {
        #region Implementation of IUIActionableEndpoint
        public string NameResourceId { get; }
        public string Address { get; }
        public Action EndpointAction { get; }
        public uint Priority { get; }
        #endregion

        /// <summary>
        /// Chains to the main constructor with the endpoint's own URI and type.
        /// </summary>
        public UIActionableEndpoint(ISkypeContactEndpoint skypeContactEndpoint, Action action)
            :this(skypeContactEndpoint.Uri, skypeContactEndpoint.Type, action)
        {
        }

        public UIActionableEndpoint(string address, SkypeContactEndpointType type, Action action)
        {
            // A lower priority sorts first: Lync 1, office 2, mobile 3, home 4, other 5, email 6.
            // For example, a MobilePhone endpoint gets the key PhoneNumberType_Mobile and priority
            // 3, so it is listed after Lync and WorkPhone entries.
            switch (type)
            {
                case SkypeContactEndpointType.Lync:
                    NameResourceId = "PhoneNumberType_Skype";
                    Priority = 1;
                    break;

                case SkypeContactEndpointType.WorkPhone:
                    NameResourceId = "PhoneNumberType_Office";
                    Priority = 2;
                    break;

                case SkypeContactEndpointType.MobilePhone:
                    NameResourceId = "PhoneNumberType_Mobile";
                    Priority = 3;
                    break;

                case SkypeContactEndpointType.HomePhone:
                    NameResourceId = "PhoneNumberType_Home";
                    Priority = 4;
                    break;

                case SkypeContactEndpointType.OtherPhone:
                    NameResourceId = "PhoneNumberType_Other";
                    Priority = 5;
                    break;

                case SkypeContactEndpointType.Email:
                    NameResourceId = "PhoneNumberType_Email";
                    Priority = 6;
                    break;

                // Any other type, such as VoiceMail, uses its enum name as the resource key and
                // gets priority 7, which places it after every named type.
                default:
                    NameResourceId = type.ToString();
                    Priority = 7;
                    break;
            }

            Address = AddressFormatter.GetFormattedAddress(address);
            EndpointAction = action;
        }

        #region Public Static Methods

        /// <summary>
        /// True only for Lync and the four phone types; Email, VoiceMail and any other type return
        /// false.
        /// </summary>
        public static bool IsNumber(SkypeContactEndpointType type)
        {
            switch (type)
            {
                case SkypeContactEndpointType.Lync:
                case SkypeContactEndpointType.WorkPhone:
                case SkypeContactEndpointType.MobilePhone:
                case SkypeContactEndpointType.HomePhone:
                case SkypeContactEndpointType.OtherPhone:
                    return true;
                
                default:
                    return false;
            }
        }

        public static bool IsVoicemail(SkypeContactEndpointType type)
        {
            if (type == SkypeContactEndpointType.VoiceMail)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
