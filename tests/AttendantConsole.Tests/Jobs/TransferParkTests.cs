/*
 * Drives transfer and park through the console's menus against a Lync client the test controls.
 * Connected signs in, rings Carol's call in and answers it from the waiting region, and
 * ConnectedWithBob also selects Bob by search so the transfer actions appear. Each step waits for
 * the next active-region menu holding the expected action, then Act checks that the action is
 * enabled and invokes it. Far-end behaviour such as answering, refusing, hanging up and park
 * recall is triggered on the driver. Until polls the client's state where no console event marks
 * it. Handled-region add and remove events, recorded in the constructor, show transferring and
 * parked calls arriving and leaving.
 */
using System;
using System.Linq;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.CallHistory.Interface;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Menus;
using Contracts.Preference;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.Conversation.AudioVideo;
using Microsoft.Lync.Model.StandIn;
using Xunit;

namespace AttendantConsole.Tests.Jobs
{
    /// <summary>
    /// Transfer and park jobs: a caller's call answered, a contact found by search, then the menu's actions.
    /// </summary>
    [Collection(ConsoleFixture.Collection)]
    public class TransferParkTests : IDisposable
    {
        private const string Caller = "sip:carol@fabrikam.com";
        private const string Bob = "sip:bob@contoso.com";
        /// <summary>
        /// Bob's SIP address with the voicemail parameter; it becomes his endpoint only inside the
        /// voicemail test.
        /// </summary>
        private const string Voicemail = "sip:bob@contoso.com;opaque=app:voicemail";

        /// <summary>
        /// xUnit builds the class once per test, so each test has its own fixture, folder and
        /// recorders.
        /// </summary>
        private readonly ConsoleFixture m_console = new ConsoleFixture();
        private readonly Recorder<ActiveRegionMenuEventArgs> m_menus;
        private readonly Recorder<HandledCallAddedEventArgs> m_handled;
        private readonly Recorder<HandledCallRemovedEventArgs> m_handledRemoved;
        /// <summary>
        /// Set by Connected; any helper that reads it needs Connected to have run first.
        /// </summary>
        private LyncClientDriver m_lync;

        public TransferParkTests()
        {
            // These are recorded before the console starts, so no handled-call event is missed.
            m_menus = m_console.Record(m_console.Resolve<IActiveRegionEventBroker>().ActiveRegionMenuChanged);
            m_handled = m_console.Record(m_console.Resolve<IHandledRegionEventBroker>().HandledCallAdded);
            m_handledRemoved = m_console.Record(m_console.Resolve<IHandledRegionEventBroker>().HandledCallRemoved);
        }

        public void Dispose() => m_console.Dispose();

        [Fact]
        public void BlindTransfer_CallGoesToTheContact_ShownTransferring_Leaves_AndIsCountedOnce()
        {
            var statistics = m_console.Record(m_console.Resolve<IApplicationEventBroker>().StatisticsChanged);
            var menu = ConnectedWithBob();
            // With no preference changed, blind transfer is the default, and supervised is still
            // enabled.
            Assert.Equal(ActionId.BlindTransfer, menu.DefaultAction);
            Assert.Equal(ActionState.Enabled, menu.Actions.Single(a => a.ActionId == ActionId.SupervisedTransfer).ActionState);

            Act(menu, ActionId.BlindTransfer);
            // Pressed twice: the client refuses the second transfer while the first is pending; it is not counted.
            Act(menu, ActionId.BlindTransfer);
            // Draining lets both transfer requests reach the client before Bob answers.
            m_console.Drain();
            m_lync.Answer(Bob);

            var card = m_handled.Next(h => h.CallType == HandledCallType.Transferring, "the transferring call");
            Assert.Equal("Bob Builder", card.DestinationContact.Line3);
            m_handledRemoved.Next(r => r.UICall.CallReference == card.UICall.CallReference, "the transferred call leaving");
            // One transfer in the client, in the history and in the statistics shows that the
            // second press was not counted.
            Assert.Equal(new[] { Bob }, m_lync.TransfersOf(Caller));
            Assert.Equal(1, m_console.Resolve<ICallHistoryStore>().CalculateTransferredCallCount());
            Assert.Equal(1, statistics.Values.Last().CallStatistics.TransferredCallCount);
        }

        [Fact]
        public void TransferToVoicemail_OnlyOfferedForAContactWithVoicemail()
        {
            // Without a voicemail endpoint the action is shown Selected, not Enabled, so Act would
            // fail on it.
            Assert.Equal(ActionState.Selected, ConnectedWithBob().Actions.Single(a => a.ActionId == ActionId.TransferVoicemail).ActionState);

            // The selected contact's new endpoint reaches the console, which rebuilds the menu.
            m_lync.AddEndpoint(Bob, ContactEndpointType.VoiceMail, Voicemail);
            var menu = Menu(m => m.Actions.Any(a => a.ActionId == ActionId.TransferVoicemail && a.ActionState == ActionState.Enabled), "voicemail offered");
            Act(menu, ActionId.TransferVoicemail);
            m_console.Drain();
            // The transfer target is the voicemail URI itself, so answering that URI completes the
            // transfer.
            m_lync.Answer(Voicemail);

            m_handledRemoved.Next(r => r.UICall.Contact.Id == Caller, "the transferred call leaving");
            Assert.Equal(new[] { Voicemail }, m_lync.TransfersOf(Caller));
            Assert.Equal(1, m_console.Resolve<ICallHistoryStore>().CalculateTransferredCallCount());
        }

        [Fact]
        public void SupervisedTransfer_CallerHeld_DestinationRingsAndAnswers_Swap_Complete()
        {
            // Supervised as the primary transfer type makes SupervisedTransfer the menu's default
            // action.
            m_console.Resolve<IPreferenceManager>().CallManagerPreferences.PrimaryTransferType = PrimaryTransferType.Supervised;
            var menu = ConnectedWithBob();
            Assert.Equal(ActionId.SupervisedTransfer, menu.DefaultAction);

            Act(menu, ActionId.SupervisedTransfer);
            // Starting a supervised transfer holds the caller and dials Bob, and the menu offers
            // DestinationCancel while Bob rings.
            Menu(ActionId.DestinationCancel, "the destination ringing");
            Assert.Equal(ModalityState.OnHold, AudioOf(Caller));
            Assert.Equal(ModalityState.Connecting, AudioOf(Bob));
            m_console.Drain();
            // The transfer is counted as soon as it starts, before Bob answers.
            Assert.Equal(1, m_console.Resolve<ICallHistoryStore>().CalculateTransferredCallCount());

            m_lync.Answer(Bob);
            // Once Bob answers, SwapHeld appears. Swapping holds Bob and brings the caller back,
            // as the audio states below check.
            Act(Menu(ActionId.SwapHeld, "the destination answered"), ActionId.SwapHeld);
            var swapped = Menu(m => m.Actions.Any(a => a.ActionId == ActionId.Hangup) && m.Actions.Any(a => a.ActionId == ActionId.SwapHeld), "back to the caller");
            Assert.Equal(ModalityState.Connected, AudioOf(Caller));
            Assert.Equal(ModalityState.OnHold, AudioOf(Bob));

            // Completing from the caller's side joins the two: both calls leave the client, and
            // the caller is recorded as transferred to Bob.
            Act(swapped, ActionId.CompleteTransfer);
            Until(() => m_lync.FindCall(Caller) == null && m_lync.FindCall(Bob) == null, "both calls leaving");
            Assert.Equal(new[] { Bob }, m_lync.TransfersOf(Caller));
        }

        [Fact]
        public void SupervisedTransfer_CancelAndFarEndsHangingUp_FallBack()
        {
            Act(ConnectedWithBob(), ActionId.SupervisedTransfer);
            Menu(ActionId.DestinationCancel, "the destination ringing");
            // The destination does not answer: the caller stays held.
            m_lync.Refuse(Bob);
            // With the destination gone, the held caller's menu offers PickUp.
            Act(Menu(ActionId.PickUp, "the caller held"), ActionId.PickUp);
            Menu(ActionId.Hold, "the caller resumed");

            // Cancel once the destination answered: it is dropped and the caller resumed.
            Act(SupervisedTransferAnswered(), ActionId.DestinationCancel);
            Menu(ActionId.Hold, "the caller resumed");
            Until(() => m_lync.FindCall(Bob) == null && AudioOf(Caller) == ModalityState.Connected, "the destination dropped");

            // Swapped back to the caller, the destination hangs up: the caller stays connected.
            Act(SupervisedTransferAnswered(), ActionId.SwapHeld);
            Menu(m => m.Actions.Any(a => a.ActionId == ActionId.Hangup) && m.Actions.Any(a => a.ActionId == ActionId.SwapHeld), "back to the caller");
            m_lync.HangUp(Bob);
            Menu(ActionId.Hold, "the caller alone");

            // The caller hangs up while the destination talks: the destination is the connected call.
            SupervisedTransferAnswered();
            m_lync.HangUp(Caller);
            // The caller's hang-up leaves Bob's call as the connected one, so Hangup on its menu
            // ends it.
            Act(Menu(ActionId.Hold, "the destination alone"), ActionId.Hangup);
            Until(() => m_lync.FindCall(Bob) == null, "the destination dropped");
        }

        [Fact]
        public void Park_ShownAmongHandledCalls_RetrievedFromTheOrbit_RecalledOrPickedUpElsewhere()
        {
            Act(Connected(), ActionId.Park);
            var card = m_handled.Next(h => h.CallType == HandledCallType.Parked, "the parked call");
            // The client keeps the orbit on the conversation. Its friendly name is what the card
            // shows, and its retrieve URI is what retrieval dials.
            var orbit = (CallParkOrbit)m_lync.FindCall(Caller).Properties[ConversationProperty.CallParkOrbit];

            Assert.Equal(orbit.FriendlyOrbit, card.DestinationContact.Line3);
            // The card's default action dials the retrieve URI, and answering that call brings the
            // caller back and removes the card.
            card.DefaultAction();
            Until(() => m_lync.FindCall(orbit.SafeRetrieveUri) != null, "the orbit dialled");
            m_lync.Answer(orbit.SafeRetrieveUri);
            m_handledRemoved.Next(r => r.UICall.CallReference == card.UICall.CallReference, "the call leaving the orbit");
            // A Park action whose subtitle is the caller's name marks the caller's call as
            // connected again.
            Act(Menu(m => m.Actions.Any(a => a.ActionId == ActionId.Park && a.Subtitle == "Carol Caller"), "the caller back"), ActionId.Park);

            // Recalled by the park service: it rings back as recalled from the orbit.
            card = m_handled.Next(h => h.CallType == HandledCallType.Parked, "the call parked again");
            // The orbit is read from the call again after each park rather than reused.
            orbit = (CallParkOrbit)m_lync.FindCall(Caller).Properties[ConversationProperty.CallParkOrbit];
            var waiting = m_console.Record(m_console.Resolve<IWaitingRegionEventBroker>().WaitingCallAdded);
            m_lync.RecallParked(orbit.FriendlyOrbit);
            // A recall rings in through the waiting region with Park Orbit as its call parameter,
            // and answering it removes the parked card.
            var recalled = waiting.Next(w => true, "the recalled call");
            Assert.Equal("Park Orbit", recalled.UICall.CallInformation.Parameter);
            recalled.DefaultAction();
            m_handledRemoved.Next(r => r.UICall.CallReference == card.UICall.CallReference, "the recalled call leaving the orbit");

            // Picked up elsewhere: the card goes.
            Act(Menu(ActionId.Park, "the recalled call answered"), ActionId.Park);
            card = m_handled.Next(h => h.CallType == HandledCallType.Parked, "the call parked a third time");
            orbit = (CallParkOrbit)m_lync.FindCall(Caller).Properties[ConversationProperty.CallParkOrbit];
            // Another user takes the call from the orbit, and the console drops the card without
            // any action of its own.
            m_lync.PickUpParked(orbit.FriendlyOrbit, "sip:dave@contoso.com");
            m_handledRemoved.Next(r => r.UICall.CallReference == card.UICall.CallReference, "the call picked up elsewhere");
        }

        [Fact]
        public void ParkFor_TheContactGetsTheNoticeWithThePickUpLink_ThenTheWithdrawnNotice()
        {
            var contacts = m_console.Record(m_console.Resolve<IContactEventBroker>().DetailedContactChanged);
            Act(ConnectedWithBob(), ActionId.ParkFor);
            var card = m_handled.Next(h => h.CallType == HandledCallType.ParkedFor, "the call parked for Bob");
            Assert.Equal("Bob Builder", card.DestinationContact.Line3);
            var orbit = (CallParkOrbit)m_lync.FindCall(Caller).Properties[ConversationProperty.CallParkOrbit];
            // The first message the client sends Bob is the park notice, naming the caller and
            // linking the retrieve URI.
            var notice = Message(1);
            Assert.Contains("Carol Caller", notice);
            // In the link, the retrieve URI has its * and # percent-encoded as %2A and %23.
            Assert.Contains("href=\"" + orbit.SafeRetrieveUri.Replace("*", "%2A").Replace("#", "%23") + "\"", notice);

            // CallAction on a parked-for card selects the contact the call is parked for.
            card.CallAction();
            contacts.Next(c => c.Contact.Contact.Id == Bob, "the contact the call is parked for");

            // The caller hanging up while parked removes the card and sends Bob a second message,
            // which names the caller again.
            m_lync.HangUp(Caller);
            m_handledRemoved.Next(r => r.UICall.CallReference == card.UICall.CallReference, "the call leaving the orbit");
            Assert.Contains("Carol Caller", Message(2));
        }

        /// <summary>
        /// Signed in on trial, Carol's call rings in and is answered: the connected call's menu.
        /// </summary>
        private IMenu Connected()
        {
            // Recorded before the client starts, so the ringing call's event is not missed.
            var waiting = m_console.Record(m_console.Resolve<IWaitingRegionEventBroker>().WaitingCallAdded);
            m_lync = m_console.StartClient();
            m_lync.AddContact(Caller, "Carol Caller");
            m_lync.AddContact(Bob, "Bob Builder");
            m_console.SignInAndStart();
            m_lync.RingIn(Caller);
            waiting.Next(w => true, "the ringing call").DefaultAction();
            // The answered call is connected, and its menu is the one offering Hold.
            return Menu(ActionId.Hold, "the connected call");
        }

        /// <summary>
        /// The connected call, then Bob found by search and selected: the menu with Bob.
        /// </summary>
        private IMenu ConnectedWithBob()
        {
            Connected();
            SelectBob();
            return Menu(ActionId.BlindTransfer, "the connected call with Bob");
        }

        private void SelectBob()
        {
            var results = m_console.Search("Bob");
            results.Next(r => r.Contacts.Any(), "Bob found").Contacts.Single().ContactAction();
        }

        /// <summary>
        /// Searches for Bob and selects him afresh on each call, so the sequence can be repeated
        /// after each fall-back in one test.
        /// </summary>
        private IMenu SupervisedTransferAnswered()
        {
            SelectBob();
            Act(Menu(ActionId.SupervisedTransfer, "the connected call with Bob"), ActionId.SupervisedTransfer);
            Menu(ActionId.DestinationCancel, "the destination ringing");
            m_lync.Answer(Bob);
            return Menu(ActionId.SwapHeld, "the destination answered");
        }

        private IMenu Menu(ActionId id, string what) => Menu(m => m.Actions.Any(a => a.ActionId == id), what);

        /// <summary>
        /// Skips menu events whose Menu is null, which the match would otherwise dereference.
        /// </summary>
        private IMenu Menu(Func<IMenu, bool> match, string what) => m_menus.Next(m => m.Menu != null && match(m.Menu), what).Menu;

        /// <summary>
        /// Asserting Enabled first makes a shown but unavailable action fail the test instead of
        /// being invoked.
        /// </summary>
        private static void Act(IMenu menu, ActionId id)
        {
            var action = menu.Actions.Single(a => a.ActionId == id);
            Assert.Equal(ActionState.Enabled, action.ActionState);
            action.CallAction();
        }

        /// <summary>
        /// Only for a URI that has a call: with none, FindCall returns null and this throws.
        /// </summary>
        private ModalityState AudioOf(string uri) => m_lync.FindCall(uri).Modalities[ModalityTypes.AudioVideo].State;

        /// <summary>
        /// count is 1-based: Message(2) waits until at least two messages have reached Bob and
        /// returns the second.
        /// </summary>
        private string Message(int count)
        {
            Until(() => m_lync.MessagesTo(Bob).Count >= count, "message " + count + " to Bob");
            return m_lync.MessagesTo(Bob)[count - 1];
        }

        /// <summary>
        /// Waits for what the stand-in's far ends do on their own threads.
        /// </summary>
        private static void Until(Func<bool> done, string what)
        {
            // Polls every 20 ms for up to 10 s.
            var until = DateTime.UtcNow.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < until, "No " + what + " within 10 s.");
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
