/*
 * Drives the console end to end through ConsoleFixture and a client driver. Recorders on the
 * active region, waiting region and statistics streams are set up first. Each test then signs in,
 * makes the driver ring in, answer or hang up calls, and runs menu actions as the interface would,
 * waiting for recorded events or the latest menu before asserting. Sharing one xUnit collection
 * keeps these tests from running in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.CallHistory.Data;
using Contracts.CallHistory.Interface;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Menus;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.StandIn;
using Xunit;

namespace AttendantConsole.Tests.Jobs
{
    /// <summary>
    /// Call control: ring in, answer, hold, resume, hang up, join, dial out, several calls and today's statistics.
    /// The callers are phone lines (managed voice calls), which the statistics count.
    /// </summary>
    [Collection(ConsoleFixture.Collection)]
    public class CallControlTests : IDisposable
    {
        private const string Caller = "tel:+441632960001";
        private const string Second = "tel:+441632960002";
        /// <summary>
        /// SignedIn marks this contact as a routing group named "Sales", which is where the waiting
        /// call's queue name comes from.
        /// </summary>
        private const string Queue = "sip:sales@contoso.com";

        private readonly ConsoleFixture m_console = new ConsoleFixture();
        private readonly Recorder<ActiveRegionMenuEventArgs> m_menu;
        private readonly Recorder<PrimaryCallChangedEventArgs> m_primaryCall;
        private readonly Recorder<PrimaryCallClearedEventArgs> m_primaryCleared;
        private readonly Recorder<WaitingCallAddedEventArgs> m_waitingCall;
        private readonly Recorder<SecondaryCallAddedEventArgs> m_secondaryCall;
        private readonly Recorder<StatisticsChangedArgs> m_statistics;
        /// <summary>
        /// Set by SignedIn, so every helper that uses the driver needs SignedIn to have run first.
        /// </summary>
        private LyncClientDriver m_lync;

        public CallControlTests()
        {
            // The recorders are made here, before any sign-in, so events raised during start are
            // already captured.
            var activeRegion = m_console.Resolve<IActiveRegionEventBroker>();
            m_menu = m_console.Record(activeRegion.ActiveRegionMenuChanged);
            m_primaryCall = m_console.Record(activeRegion.PrimaryCallChanged);
            m_primaryCleared = m_console.Record(activeRegion.PrimaryCallCleared);
            m_secondaryCall = m_console.Record(activeRegion.SecondaryCallAdded);
            m_waitingCall = m_console.Record(m_console.Resolve<IWaitingRegionEventBroker>().WaitingCallAdded);
            m_statistics = m_console.Record(m_console.Resolve<IApplicationEventBroker>().StatisticsChanged);
        }

        public void Dispose()
        {
            m_console.Dispose();
        }

        /// <summary>
        /// Resolved on each use from the fixture's container.
        /// </summary>
        private ICallHistoryStore History => m_console.Resolve<ICallHistoryStore>();

        [Fact]
        public void IncomingCall_ThroughAQueue_WaitsAndIsOffered_WithTheCallersNameNumberAndQueue()
        {
            SignedIn();

            m_lync.RingIn(Caller, Queue);

            var waiting = m_waitingCall.Next(w => true, "waiting call").UICall;
            Assert.Equal(Caller, waiting.Contact.Id);
            Assert.Equal("Sales", waiting.QueueName);
            var offered = m_primaryCall.Next(p => true, "ringing call in the active region").UICall;
            // The first line is the contact's display name. The second is its address without the
            // "tel:" scheme, so "tel:+441632960001" shows as "+441632960001".
            Assert.Equal(new[] { "Carol Caller", "+441632960001" }, new[] { offered.Contact.Line1, offered.Contact.Line2 });
            Assert.Equal(ActionId.Answer, MenuWith(ActionId.Answer).DefaultAction);
        }

        [Fact]
        public void Answer_ConnectsTheCall_ShowsItsCallMenu_AndCountsItInTheHistory()
        {
            SignedIn();
            RingIn(Caller, Queue);

            Invoke(ActionId.Answer);

            Assert.Contains(MenuWith(ActionId.Hold).Actions, a => a.ActionId == ActionId.Hangup);
            Assert.Equal(ModalityState.Connected, AudioVideo(Caller));
            // Statistics arrive some time after the answer, so the wait is for the first update
            // that already counts the inbound call.
            var today = m_statistics.Next(s => s.CallStatistics.InboundCallCount == 1, "today's statistics").CallStatistics;
            Assert.Equal(1, today.QueueStatistics.Single(q => q.Title == "Sales").QueueCallCount);
            Assert.Equal(1, History.CalculateInboundCallCount());
        }

        [Fact]
        public void Hold_ShowsTheCallAmongTheHeld_AndPickUpResumesIt()
        {
            SignedIn();
            Answered(Caller);

            Invoke(ActionId.Hold);

            Assert.Equal(SecondaryCallType.OnHold, m_secondaryCall.Next(s => s.UICall.Contact.Id == Caller, "held call").Type);
            Assert.Equal(ModalityState.OnHold, AudioVideo(Caller));
            // Once the call is held, its menu offers PickUp as the default action.
            Assert.Equal(ActionId.PickUp, MenuWith(ActionId.PickUp).DefaultAction);
            Invoke(ActionId.PickUp);
            // Waiting for the Hold menu again shows the pick-up has taken effect before the
            // modality is checked.
            MenuWith(ActionId.Hold);
            Assert.Equal(ModalityState.Connected, AudioVideo(Caller));
        }

        [Fact]
        public void HangUp_EndsTheCall_TheNextOfferedCallTakesItsPlace_AndAFarEndHangUpClearsTheRegion()
        {
            SignedIn();
            Answered(Caller);
            RingIn(Second);

            Invoke(ActionId.Hangup);

            // After the hang-up, the call still ringing is offered in the active region, and the
            // ended call is gone from the driver.
            m_primaryCall.Next(p => p.UICall.Contact.Id == Second, "the next call offered");
            Assert.Null(m_lync.FindCall(Caller));
            Invoke(ActionId.Answer);
            MenuWith(ActionId.Hold);
            // The remote side hangs up through the driver, not through a menu action.
            m_lync.HangUp(Second);
            m_primaryCleared.Next(p => p.UICall.Contact.Id == Second, "the region cleared");
        }

        [Fact]
        public void Join_ConnectsTheConnectedAndTheHeldCaller_AndCountsATransfer()
        {
            SignedIn();
            Answered(Caller);
            RingIn(Second);
            Invoke(ActionId.Hold);
            Invoke(ActionId.Answer);
            MenuWith(ActionId.Hold);
            // The held first caller is taken from the held-call events, and its action is run, as
            // clicking it in the held list would, before Join is invoked.
            m_secondaryCall.Next(s => s.UICall.Contact.Id == Caller, "held call").CallAction();

            Invoke(ActionId.JoinCall);

            // The client joins them after the action's work: its calls leave once it has.
            m_primaryCleared.Next(p => p.UICall.Contact.Id == Second, "the joined call leaving");
            // The driver records Second's conversation as transferred to Caller.
            Assert.Equal(new[] { Caller }, m_lync.TransfersOf(Second));
            Assert.Equal(1, m_statistics.Next(s => s.CallStatistics.TransferredCallCount == 1, "the transfer counted").CallStatistics.TransferredCallCount);
            Assert.Equal(1, History.CalculateTransferredCallCount());
        }

        [Fact]
        public void DialOut_ToAContactFound_RingsOut_ConnectsWhenAnswered_AndCountsAnOutgoingCall()
        {
            SignedIn();
            m_lync.AddContact(Second, "Dan Dialled");
            m_lync.AddEndpoint(Second, ContactEndpointType.WorkPhone, Second);
            var results = m_console.Search("Dan");
            // Exactly one contact must match the search, and its action is run before MakeACall is
            // offered.
            results.Next(r => r.Contacts.Any(), "search results").Contacts.Single().ContactAction();

            Invoke(ActionId.MakeACall);

            Assert.Equal(ActionId.Hangup, MenuWith(ActionId.Hangup).DefaultAction);
            // The outgoing call stays connecting until the driver answers it for the far end.
            Assert.Equal(ModalityState.Connecting, AudioVideo(Second));
            m_lync.Answer(Second);
            MenuWith(ActionId.Hold);
            Assert.Equal(1, m_statistics.Next(s => s.CallStatistics.OutboundCallCount == 1, "an outgoing call counted").CallStatistics.OutboundCallCount);
            Assert.Equal(1, History.CalculateOutboundCallCount());
        }

        [Fact]
        public void SecondCall_WhileConnected_WaitsBesideIt_IsOfferedOnceTheFirstIsHeld_AndAnsweredKeepsTheFirstHeld()
        {
            SignedIn();
            Answered(Caller);

            m_lync.RingIn(Second);

            // Answering from the waiting region is refused while a call is connected.
            m_waitingCall.Next(w => w.UICall.Contact.Id == Second, "second call waiting").DefaultAction();
            m_console.Drain();
            // After Drain the second call is still only notified, which proves the refused answer
            // left it untouched.
            Assert.Equal(ModalityState.Notified, AudioVideo(Second));
            Invoke(ActionId.Hold);
            m_primaryCall.Next(p => p.UICall.Contact.Id == Second, "second call offered");
            Invoke(ActionId.Answer);
            MenuWith(ActionId.Hold);
            Assert.Equal(ModalityState.Connected, AudioVideo(Second));
            Assert.Equal(ModalityState.OnHold, AudioVideo(Caller));
            m_secondaryCall.Next(s => s.UICall.Contact.Id == Caller, "first call held");
        }

        [Fact]
        public void Statistics_AreTodaysFromTheHistory_AndAreReadAgainAtMidnight()
        {
            var yesterday = DateTime.UtcNow.AddDays(-1);
            History.WriteHandledCall(new Call { ConversationId = "old", Queue = "Sales", Direction = CallDirection.Incoming, DateTime = yesterday });
            // Only today's rows count: "old" dates from yesterday, so today's totals are 1
            // inbound, 1 outbound and 2 in all, with one call in Sales.
            History.WriteHandledCall(new Call { ConversationId = "in", Queue = "Sales", Direction = CallDirection.Incoming, DateTime = DateTime.UtcNow });
            History.WriteHandledCall(new Call { ConversationId = "out", Direction = CallDirection.Outgoing, DateTime = DateTime.UtcNow });
            SignedIn();

            // No wait is used here: the test takes the last statistics already recorded during
            // sign-in.
            var today = m_statistics.Values.Last().CallStatistics;
            Assert.Equal(new[] { 1, 1, 2 }, new[] { today.InboundCallCount, today.OutboundCallCount, today.TotalCallCount });
            Assert.Equal(1, today.QueueStatistics.Single(q => q.Title == "Sales").QueueCallCount);
            // Written after sign-in, this row is not counted until the statistics are read again.
            History.WriteHandledCall(new Call { ConversationId = "in-2", Queue = "Support", Direction = CallDirection.Incoming, DateTime = DateTime.UtcNow });
            // Single throws unless exactly one scheduled action is named "DailyStatisticsReset".
            m_console.Resolve<IEnumerable<IScheduledAction>>().Single(a => (a as INamedAction)?.ActionName == "DailyStatisticsReset").Execute();
            var reread = m_statistics.Next(s => s.CallStatistics.InboundCallCount == 2, "the statistics read again").CallStatistics;
            // The new row raises the inbound count to 2 and adds a Support queue beside Sales.
            Assert.Equal(new[] { "Sales", "Support" }, reread.QueueStatistics.Select(q => q.Title).OrderBy(t => t));
        }

        private void SignedIn()
        {
            m_lync = m_console.StartClient();
            m_lync.AddContact(Caller, "Carol Caller");
            m_lync.AddEndpoint(Caller, ContactEndpointType.WorkPhone, Caller);
            m_lync.AddContact(Queue, "Sales");
            // The routing-group type is what lets the console treat this contact as a queue.
            m_lync.UpdateContact(Queue, new Dictionary<ContactInformationType, object> { { ContactInformationType.ContactType, ContactType.RoutingGroup } });
            m_console.SignInAndStart();
        }

        private void RingIn(string caller, string queue = null)
        {
            m_lync.RingIn(caller, queue);
            // Waits until the waiting region shows the call, then lets queued work finish, so the
            // next action finds the call offered.
            m_waitingCall.Next(w => w.UICall.Contact.Id == caller, "call from " + caller + " waiting");
            m_console.Drain();
        }

        private void Answered(string caller)
        {
            RingIn(caller);
            Invoke(ActionId.Answer);
            MenuWith(ActionId.Hold);
        }

        /// <summary>
        /// Waits until the active region's latest menu has that action, and returns it.
        /// </summary>
        private IMenu MenuWith(ActionId id)
        {
            IMenu menu = null;
            // Polls for up to 20 seconds. Only the most recent menu counts, and earlier menus
            // holding the action are ignored. A missing menu makes the comparison false rather
            // than throwing.
            Assert.True(SpinWait.SpinUntil(() => (menu = m_menu.Values.LastOrDefault()?.Menu)?.Actions.Any(a => a.ActionId == id) == true, 20000), "No menu with " + id);
            return menu;
        }

        /// <summary>
        /// Runs the action of that menu, as ViewModels' CallControlActionProxy does, then waits for the work it queues.
        /// </summary>
        private void Invoke(ActionId id)
        {
            // Runs the first matching action of that menu.
            MenuWith(id).Actions.First(a => a.ActionId == id).CallAction();
            m_console.Drain();
        }

        private ModalityState AudioVideo(string remoteUri)
        {
            return m_lync.FindCall(remoteUri).Modalities[ModalityTypes.AudioVideo].State;
        }

        /// <summary>
        /// Lets the test set a row's date. Every row reports Caller as the caller.
        /// </summary>
        private class Call : ICallHistory
        {
            public DateTime DateTime { get; set; }
            public string ConversationId { get; set; }
            public string WhoCalling => Caller;
            public string Queue { get; set; }
            public CallDirection Direction { get; set; }
        }
    }
}
