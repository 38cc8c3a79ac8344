/*
 * Drives the console's contact work from outside and checks what it publishes on its event
 * brokers. Each test gets a fresh ConsoleFixture and a Lync client seeded by SignedIn, then acts
 * either on the client (presence, groups, calls) or through menu actions. The constructor records
 * the brokers before anything starts, so Recorder.Next sees every value from the first. MenuWith
 * waits for a matching menu, and Invoke drains the call manager's sequencer so an action's queued
 * work has run before the test goes on. Dispose tears the fixture down, so no test sees another's
 * client, folder or recordings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.CallHistory.Interface;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Enums;
using Contracts.ViewModel;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using Microsoft.Lync.Model.Group;
using Microsoft.Lync.Model.StandIn;
using SQLLite.CallHistory.Data;
using Xunit;

namespace AttendantConsole.Tests.Jobs
{
    /// <summary>
    /// Contact jobs: directory search and selection, endpoints, groups and recent destinations, notify me, IM, e-mail
    /// and the user's own availability.
    /// </summary>
    [Collection(ConsoleFixture.Collection)]
    public class ContactTests : IDisposable
    {
        /// <summary>
        /// URIs of the seeded contacts. BobPhone is the work-phone endpoint SignedIn gives Bob, and
        /// Carol, on another domain, is the caller and is not in the directory.
        /// </summary>
        private const string Bob = "sip:bob@contoso.com";
        private const string BobPhone = "tel:+441632960100";
        private const string Bella = "sip:bella@contoso.com";
        private const string Carol = "sip:carol@fabrikam.com";

        /// <summary>
        /// xUnit builds the class once per test, so each test gets its own container, temporary
        /// folder and trial tracking files.
        /// </summary>
        private readonly ConsoleFixture m_console = new ConsoleFixture();
        private readonly IContactEventBroker m_contactBroker;
        /// <summary>
        /// These are recorded in the constructor, before SignInAndStart, so no menu, selection or
        /// call raised during start-up is missed. Each Recorder keeps its own read position, so
        /// successive waits consume values in order.
        /// </summary>
        private readonly Recorder<ActiveRegionMenuEventArgs> m_menu;
        private readonly Recorder<DetailedContactChangedEventArgs> m_detailed;
        private readonly Recorder<ApplicationMenuEventArgs> m_applicationMenu;
        private readonly Recorder<PrimaryCallChangedEventArgs> m_call;

        public ContactTests()
        {
            m_contactBroker = m_console.Resolve<IContactEventBroker>();
            m_menu = m_console.Record(m_console.Resolve<IActiveRegionEventBroker>().ActiveRegionMenuChanged);
            m_detailed = m_console.Record(m_contactBroker.DetailedContactChanged);
            m_applicationMenu = m_console.Record(m_console.Resolve<IApplicationEventBroker>().ApplicationMenuChanged);
            m_call = m_console.Record(m_console.Resolve<IActiveRegionEventBroker>().PrimaryCallChanged);
        }

        /// <summary>
        /// This also disposes every recorder, since Record registered each one with the fixture.
        /// </summary>
        public void Dispose()
        {
            m_console.Dispose();
        }

        [Fact]
        public void DirectorySearch_FindsMatches_SelectsALoneHit_BlankSearchClears()
        {
            var lync = SignedIn();
            var clear = m_console.Record(m_contactBroker.ClearSearch);

            // Both seeded directory contacts carry Boss in their names, so both come back. The ids
            // are sorted before comparing, so the order of results is not part of the check.
            var both = m_console.Search("boss");
            Assert.Equal(new[] { Bella, Bob }, both.Next(r => r.Contacts.Any(), "results").Contacts.Select(c => c.Contact.Id).OrderBy(i => i));
            // DoSearch is called directly rather than through Search, so that the query's QueryId
            // is kept for the comparison and for OnSearchCleared.
            var search = m_console.Resolve<ISearchService>().DoSearch(new SearchQuery { QueryText = "bob" });
            var found = m_console.Record(search.Results).Next(r => r.Contacts.Any(), "results of the second search");

            Assert.Equal(search.QueryId, found.QueryId);
            Assert.Equal(Bob, found.Contacts.Single().Contact.Id);
            // A lone hit is selected by the console itself: the detailed-contact event comes
            // without any ContactAction.
            Assert.Equal("Bob Boss", m_detailed.Next(d => true, "the lone hit selected").Contact.Contact.Line1);
            // Clearing by query id raises ClearSearch and then a menu with no actions, since no
            // contact is selected any more.
            m_console.Resolve<ISearchService>().OnSearchCleared(search.QueryId);
            clear.Next(c => true, "search cleared");
            m_menu.Next(m => !m.Menu.Actions.Any(), "the contact's menu cleared");

            // The directory synced for both internal and external use is searched as well.
            lync.SetSearchProviderStatus(SearchProviderStatusType.SyncSucceeded);
            Assert.Equal(Bob, m_console.Search("bob").Next(r => r.Contacts.Any(), "results from the directory synced for both").Contacts.Single().Contact.Id);
        }

        [Fact]
        public void SelectContact_ShowsDetailsAndMenu_FollowsPresence_EndpointRebuildsMenu()
        {
            var lync = SignedIn();
            // Single picks Bob's entry among the boss hits, and ContactAction selects it, which
            // raises DetailedContactChanged and a contact menu.
            m_console.Search("boss").Next(r => r.Contacts.Any(c => c.Contact.Id == Bob), "results").Contacts.Single(c => c.Contact.Id == Bob).ContactAction();

            var bob = m_detailed.Next(d => true, "the selected contact").Contact;
            Assert.Equal("In a meeting", bob.Note1);
            // The endpoints come in this order: the SIP address, the work phone from SignedIn,
            // then the e-mail address set by UpdateContact.
            Assert.Equal(new[] { "PhoneNumberType_Skype", "PhoneNumberType_Office", "PhoneNumberType_Email" }, bob.EndPoints.Select(e => e.NameResourceId));
            // Bob is seeded with 6500, so his first menu offers NotifyMe. MakeACall is the
            // default, with the SIP address shown without its scheme.
            var menu = MenuWith(ActionId.NotifyMe);
            Assert.Equal(ActionId.MakeACall, menu.DefaultAction);
            Assert.Equal("bob@contoso.com", Action(menu, ActionId.MakeACall).Subtitle);
            Assert.Contains(menu.Actions, a => a.ActionId == ActionId.SendEmail);

            // The assertion reads 3500 as Free, and after that NotifyMe is gone from the rebuilt
            // menu.
            lync.SetPresence(Bob, 3500);
            Assert.Equal(SkypeContactAvailability.Free, m_detailed.Next(d => true, "the presence change").Contact.Contact.Availability);
            Assert.DoesNotContain(MenuWith(ActionId.MakeACall).Actions, a => a.ActionId == ActionId.NotifyMe);
            // Choosing the office endpoint rebuilds the menu with the call aimed at the number.
            // The subtitle shows it without tel:, while the client's call is found by the full tel
            // URI.
            bob.EndPoints.Single(e => e.NameResourceId == "PhoneNumberType_Office").EndpointAction();
            Action(m_menu.Next(m => Action(m.Menu, ActionId.MakeACall)?.Subtitle == "+441632960100", "the menu for the phone").Menu, ActionId.MakeACall).CallAction();
            m_call.Next(c => c.UICall.Contact.Id == Bob, "the call");
            Assert.NotNull(lync.FindCall(BobPhone));
        }

        [Fact]
        public void ContactGroups_AreShown_Picked_AddedRenamedAndRemoved()
        {
            // This is set inside the prepare callback, so the Team group's id can be matched once
            // the console reports it.
            Group team = null;
            var added = m_console.Record(m_contactBroker.ContactGroupAdded);
            var removed = m_console.Record(m_contactBroker.ContactGroupRemoved);
            var current = m_console.Record(m_contactBroker.CurrentContactGroupChanged);
            // Groups are added through prepare, before sign-in, so the console finds them when it
            // starts.
            var lync = SignedIn(l =>
            {
                l.AddGroup("Favorites", GroupType.Favorites, Bob);
                team = l.AddGroup("Team", GroupType.CustomGroup, Bella, Carol);
            });

            // The favourites group is reported with a resource key as its name, and it is the
            // group shown first.
            var favourites = added.Next(g => g.GroupType == ContactGroupType.Favorites, "favourites");
            Assert.Equal("ContactGroup_Favorites", favourites.GroupName);
            current.Next(c => c.GroupId == favourites.GroupId, "favourites shown");
            // Picking the custom group makes the console raise ContactGroupAdded for it once more.
            // The next wait has already passed the first Team entry, so it matches this later one.
            added.Next(g => g.GroupName == "Team", "the custom group").GroupAction();
            var picked = added.Next(g => g.GroupId == team.Id, "the picked group");
            current.Next(c => c.GroupId == team.Id, "the picked group shown");
            var members = m_console.Record(picked.GroupContactsObservable).Next(a => a.GroupId == team.Id, "its contacts");
            Assert.Equal(new[] { Bella, Carol }, members.Contacts.Select(c => c.Contact.Id).OrderBy(i => i));

            var sales = lync.AddGroup("Sales", GroupType.CustomGroup, Bob);
            added.Next(g => g.GroupId == sales.Id && g.GroupName == "Sales", "the added group");
            // A rename is published as removal of the old entry, then an add with the same id and
            // the new name.
            lync.RenameGroup(team, "Reception");
            removed.Next(g => g.GroupId == team.Id, "the renamed group's old entry");
            added.Next(g => g.GroupId == team.Id && g.GroupName == "Reception", "the renamed group");
            lync.RemoveGroup(sales);
            removed.Next(g => g.GroupId == sales.Id, "the removed group");
        }

        [Fact]
        public void OfferedCall_ShowsTheCallersRecentTransferDestinations()
        {
            var added = m_console.Record(m_contactBroker.ContactGroupAdded);
            // A response group: the console knows the call's queue as it rings.
            var lync = SignedIn(l =>
            {
                l.AddContact("sip:reception@contoso.com", "Reception");
                l.UpdateContact("sip:reception@contoso.com", new Dictionary<ContactInformationType, object> { { ContactInformationType.ContactType, ContactType.RoutingGroup } });
            });
            // The history already holds one transfer of Carol's to Bob through the Reception
            // queue, so Carol ringing in through it again lists Bob as a recent destination.
            m_console.Resolve<ICallHistoryStore>().WriteTransferContact(new CallRef(1), new TransferContact("earlier-call", Carol, Bob, "Reception"));

            // The second argument is the queue the call arrives through.
            lync.RingIn(Carol, "sip:reception@contoso.com");

            var recent = added.Next(g => g.GroupType == ContactGroupType.RecentTransfer, "the recent destinations");
            Assert.Equal("RecentTransferDestinationsListHeader", recent.GroupName);
            Assert.Equal(Bob, m_console.Record(recent.GroupContactsObservable).Next(a => a.Contacts.Any(), "its contacts").Contacts.Single().Contact.Id);
        }

        [Fact]
        public void NotifyMe_TracksABusyContactWithoutPhones_NotifiesWithACallActionWhenFree_CancelStopsIt()
        {
            var lync = SignedIn();
            var source = m_console.Resolve<INotificationSource>();
            var shown = m_console.Record(source.ShowNotification);
            // Bella is the lone hit, so she is selected, and because she is busy her menu offers
            // NotifyMe.
            m_console.Search("bella");

            // NotifyMe is set and then cancelled, so the free-then-busy changes that follow must
            // raise nothing.
            Invoke(ActionId.NotifyMe);
            Invoke(ActionId.CancelNotifyMe);
            MenuWith(ActionId.NotifyMe);
            lync.SetPresence(Bella, 3500);
            lync.SetPresence(Bella, 6500);
            // NotifyMe is armed again while Bella is busy, and the change to 3500 is what fires
            // it.
            Invoke(ActionId.NotifyMe);
            lync.SetPresence(Bella, 3500);

            var notification = shown.Next(n => true, "the notification");
            Assert.Equal(Bella, notification.Id);
            ((IUIActionableContact)notification.Item).ContactAction();
            m_call.Next(c => c.UICall.Contact.Id == Bella, "the call");
            Assert.NotNull(lync.FindCall(Bella));
            // One notification in all shows that the cancelled request did not fire on the earlier
            // change to free.
            Assert.Single(shown.Values);
        }

        [Fact]
        public void SendIm_StartsTheConversationInTheClient()
        {
            var lync = SignedIn();
            var manager = lync.Client.ConversationManager;
            // ConversationAdded is a plain .NET event. FromEventPattern turns it into an
            // observable, so the fixture's Recorder can wait on it.
            var conversations = m_console.Record(Observable.FromEventPattern<ConversationManagerEventArgs>(h => manager.ConversationAdded += h, h => manager.ConversationAdded -= h));
            m_console.Search("bob");

            Invoke(ActionId.SendIM);

            var conversation = conversations.Next(c => true, "the IM conversation").EventArgs.Conversation;
            Assert.Contains(conversation.Participants, p => !p.IsSelf && p.Contact.Uri == Bob);
        }

        [Fact]
        public void SendEmail_DuringACall_BuildsTheWhileYouWereOutMail()
        {
            var lync = SignedIn();
            lync.RingIn(Carol);
            Invoke(ActionId.Answer);
            // The client answers after the action's work: the search is made during the call.
            MenuWith(ActionId.Hold);
            // Searching during the call selects Bob while Carol's call stays the primary call.
            m_console.Search("bob");

            var menu = MenuWith(ActionId.BlindTransfer);
            // The selected contact is not the call's contact, so the mail goes to Bob and is about
            // Carol.
            Assert.False(m_detailed.Next(d => true, "the selected contact").Contact.Equals(m_call.Next(c => true, "the call").UICall.Contact));
            Assert.Equal("bob@contoso.com", Action(menu, ActionId.BlindTransfer).Subtitle);
            Action(menu, ActionId.SendEmail).CallAction();
            m_console.Drain();

            // The text the code hands to Process.Start (under Mono no mail program opens: Process.Start fails and is logged).
            const string Mail = "\"mailto:bob@contoso.com?subject=Call from Carol Caller&body=Hi Bob Boss,%0D%0A%0D%0AWhile you were out,%0D%0A"
                                + "Carol Caller%0D%0Aof Fabrikam%0D%0Aon Skype called.%0D%0A%0D%0APlease return the call.%0D%0A%0D%0ARegards,%0D%0AThe operator  \"";
            // The action logs the text it hands on, so the check reads the log rather than any
            // mail program.
            Assert.Contains("ActionSendEmail:<" + Mail + ">", Log());
        }

        [Fact]
        public void MyAvailability_FromTheApplicationMenu_PublishesAvailabilityAndNote()
        {
            var lync = SignedIn();
            var self = lync.Client.Self.Contact;
            var published = m_console.Record(Observable.FromEventPattern<ContactInformationChangedEventArgs>(h => self.ContactInformationChanged += h, h => self.ContactInformationChanged -= h));
            var dialog = m_console.Record(m_console.Resolve<IApplicationEventBroker>().RequestChangePresenceInteraction);

            // The last application menu recorded is the logged-in one raised during
            // SignInAndStart.
            var menu = m_applicationMenu.Values.Last().ApplicationMenu;
            menu.Actions.Single(a => a.ActionId == ActionId.ChangeMyAvailability).CallAction();
            var presence = dialog.Next(p => true, "the availability dialog");
            // Each published change is awaited before the next step, so availability and note are
            // checked one at a time.
            presence.PresenceItems.Single(i => i.Availability == SkypeContactAvailability.Busy).ChangePresenceAction();
            published.Next(e => true, "availability published");
            presence.ChangePresenceNoteAction("Back at two");
            published.Next(e => true, "note published");

            // Busy is published as 6500, the same value SignedIn gives its busy contacts.
            Assert.Equal(6500, self.GetContactInformation(ContactInformationType.Availability));
            Assert.Equal("Back at two", self.GetContactInformation(ContactInformationType.PersonalNote));
        }

        /// <summary>
        /// Signed in and licensed (trial), the presence menu raised, with Carol (of Fabrikam) and, in the directory, Bob
        /// (busy, with a note, an office phone and an e-mail address) and Bella (busy, no phone).
        /// </summary>
        private LyncClientDriver SignedIn(Action<LyncClientDriver> prepare = null)
        {
            // Contacts are added before SignInAndStart, so the console's first view of the client
            // already holds them. prepare runs at the same point for test-specific groups and
            // contacts.
            var lync = m_console.StartClient();
            lync.AddContact(Carol, "Carol Caller");
            lync.UpdateContact(Carol, new Dictionary<ContactInformationType, object> { { ContactInformationType.Company, "Fabrikam" } });
            // The third argument, 6500, starts Bob and Bella busy.
            lync.AddContact(Bob, "Bob Boss", 6500);
            lync.UpdateContact(Bob, new Dictionary<ContactInformationType, object> { { ContactInformationType.EmailAddress, "bob@contoso.com" }, { ContactInformationType.PersonalNote, "In a meeting" } });
            lync.AddEndpoint(Bob, ContactEndpointType.WorkPhone, BobPhone);
            lync.AddContact(Bella, "Bella Boss", 6500);
            prepare?.Invoke(lync);
            m_console.SignInAndStart();
            return lync;
        }

        /// <summary>
        /// Waits for the next active-region menu that holds the action, skipping menus raised in
        /// between. Menus passed by earlier waits are not seen again.
        /// </summary>
        private Contracts.Menus.IMenu MenuWith(ActionId id)
        {
            return m_menu.Next(m => m.Menu.Actions.Any(a => a.ActionId == id), "a menu with " + id).Menu;
        }

        /// <summary>
        /// Returns null when the menu lacks the action, which the waits above handle with ?.
        /// </summary>
        private static Contracts.Menus.IAction Action(Contracts.Menus.IMenu menu, ActionId id)
        {
            return menu.Actions.FirstOrDefault(a => a.ActionId == id);
        }

        /// <summary>
        /// Draining after the action makes sure its work queued on the sequencer has run before the
        /// test continues.
        /// </summary>
        private void Invoke(ActionId id)
        {
            Action(MenuWith(id), id).CallAction();
            m_console.Drain();
        }

        private string Log()
        {
            var folder = Path.Combine(m_console.Folder, "user", "Log");
            return string.Concat(Directory.GetFiles(folder).Select(f =>
            {
                // The file is opened with FileShare.ReadWrite because the console's logger may
                // still hold it open for writing.
                using (var reader = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return reader.ReadToEnd();
                }
            }));
        }
    }
}
