/*
 * Declares the raising side of the application notifications, pairing each event by name with a
 * Raise method. The event argument types are the same ones the observables in
 * IApplicationEventBroker carry. The Raise methods take plain inputs such as a contact,
 * statistics, a menu or strings, and not the argument objects themselves.
 */
using System;
using System.Collections.Generic;
using Contracts.Call_Manager.Interfaces;
using Contracts.Menus;

namespace Contracts.EventBroker
{
    public interface IApplicationEventBrokerInternal
    {
        event EventHandler<SelfChangedArgs> SelfChangedInternal;
        /// <summary>
        /// Takes the user's own contact as an IUIContact.
        /// </summary>
        void RaiseSelfChanged(IUIContact self);

        event EventHandler<StatisticsChangedArgs> StatisticsChangedInternal;
        void RaiseStatisticsChanged(CallStatistics callStatistics);

        event EventHandler<StatisticsDisplayStateChangedArgs> StatisticsDisplayStateChangedInternal;
        void RaiseStatisticsDisplayStateChanged(StatisticsDisplayState statisticsDisplayState);

        event EventHandler<EventArgs> RequestApplicationFocusInternal;
        void RaiseApplicationFocus();

        event EventHandler<EventArgs> RequestSearchFocusInternal;
        void RaiseSearchFocus();

        event EventHandler<ApplicationMenuEventArgs> ApplicationMenuChangedInternal;
        void RaiseApplicationMenuChanged(IMenu menu);

        event EventHandler<PresenceArgs> ChangePresenceInteractionRequestedInternal;
        /// <summary>
        /// Besides the presence items to offer, takes a callback that receives a presence note as a
        /// string.
        /// </summary>
        void RaiseRequestChangePresenceInteraction(IEnumerable<PresenceItem> presenceItems, Action<string> changePresenceNoteAction);
        
        event EventHandler<ScreenPopArgs> ScreenPopInternal;
        /// <summary>
        /// Name and address are both passed as plain strings.
        /// </summary>
        void RaiseScreenPop(string name, string address);

        event EventHandler<EventArgs> ClearUIInternal;
        void RaiseClearUI();

        event EventHandler<AuthorizationArgs> VerifyAuthorizationInternal;
        /// <summary>
        /// Takes the user's contact and two callbacks: one that receives the resulting
        /// AuthorizationState and one with no arguments for failure.
        /// </summary>
        void RaiseVerifyAuthorization(IUIContact self, Action<AuthorizationState> actionAuthorized, Action actionAuthorizationFailed);
    }
}
