/*
 * Describes a tracked call as the call manager sees it: flags, call data, participant and transfer
 * destination, plus the menu builder and alert level used by the layout. It also declares hooks
 * the manager invokes as the call connects, rings, holds, parks, transfers or disconnects. Extra
 * information is attached and reset by CallInformationType, and CallInfoType reports its kind.
 */
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;
using Contracts.Skype_Connector.Enums;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Call_Repository
{
    using LayoutStateMachine.MenuBuilder;
    using Enum;

    internal interface ISkypeCall : IUICall
    {
        bool CheckCallFlag(CallFlag flag);

        string GetCallData(CallDataStringType type);

        ISkypeContact GetCallData(CallDataContactType type);

        string SkypeConversationId { get; }

        ISkypeContact Participant { get; }
        
        void OnDisconnected();
        
        void OnConnecting();
        
        void OnNotified();

        void OnConnected();

        void OnHold();
        
        void OnParked();
        
        void OnPreparingToTransfer(ISkypeContact contactDestination);
        
        void OnTransferring();

        bool CanInvokeFeature(CallFeature feature);

        IMenuBuilder MenuBuilder { get; }

        AlertLevel AlertLevel { get; }

        ISkypeContact TransferDestination { get; }

        void UpdateConversation(ISkypeConversation conversation);
        
        string GetSubTitleFromCall();

        CallInformationType CallInfoType { get; }

        void AttachCallInformation(CallInformationType type, object param);

        void ResetCallInformation(CallInformationType type);
    }
}
