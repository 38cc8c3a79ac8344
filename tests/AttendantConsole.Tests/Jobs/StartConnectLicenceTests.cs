/*
 * Drives a fixture-hosted console through starting, signing in, licensing, signing out, shutdown
 * and connector failures, and checks an expired trial. Recorders subscribe to broker streams and
 * the licence event before the console starts, so early notifications are kept. Each step then
 * waits on a recorder's Next with a predicate and a label for what is expected, and asserts on
 * what it returns. The tests share one xUnit collection, so they do not run in parallel with each
 * other.
 */
using System;
using System.Reactive.Linq;
using ApplicationCore.Authorization;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.Skype_Connector.Interfaces;
using Xunit;

namespace AttendantConsole.Tests.Jobs
{
    /// <summary>
    /// The start takes the console from "client not running" to signed in and licensed.
    /// </summary>
    [Collection(ConsoleFixture.Collection)]
    public class StartConnectLicenceTests : IDisposable
    {
        private const string Caller = "sip:carol@fabrikam.com";

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own fixture, which Dispose
        /// releases.
        /// </summary>
        private readonly ConsoleFixture m_console = new ConsoleFixture();
        private readonly Recorder<ApplicationStateChangedArgs> m_health;
        private readonly Recorder<AuthorizationState> m_licence;
        private readonly Recorder<PrimaryCallChangedEventArgs> m_primaryCall;
        private readonly Recorder<WaitingCallAddedEventArgs> m_waitingCall;

        /// <summary>
        /// Subscribing here, before any test calls Start, keeps events raised during startup from
        /// being missed.
        /// </summary>
        public StartConnectLicenceTests()
        {
            m_health = m_console.Record(m_console.Resolve<IHealthStateEventBroker>().ApplicationStateChanged);
            var monitor = m_console.Resolve<IAuthorizationMonitor>();
            // Turns the monitor's event into an observable and projects each notification to its
            // bare AuthorizationState.
            m_licence = m_console.Record(Observable.FromEventPattern<AuthorizationStatusEventArgs>(
                h => monitor.AuthorizationStatusEvent += h, h => monitor.AuthorizationStatusEvent -= h).Select(e => e.EventArgs.AuthorizationStatus.State));
            m_primaryCall = m_console.Record(m_console.Resolve<IActiveRegionEventBroker>().PrimaryCallChanged);
            m_waitingCall = m_console.Record(m_console.Resolve<IWaitingRegionEventBroker>().WaitingCallAdded);
        }

        public void Dispose()
        {
            m_console.Dispose();
        }

        [Fact]
        public void NoClient_OffersToStartIt_ThenSignInOnTrial_UntilSignOutAndShutdown()
        {
            var applicationEvents = m_console.Resolve<IApplicationEventBroker>();
            // Recording before Connect means the recorder is subscribed before SelfChanged begins
            // delivering values.
            var self = m_console.Record(applicationEvents.SelfChanged);
            applicationEvents.SelfChanged.Connect();
            var applicationMenu = m_console.Record(applicationEvents.ApplicationMenuChanged);

            // The console starts while no client runs, so the first expected health state is
            // ClientNotStarted with a start link.
            m_console.Start();

            var notRunning = m_health.Next(h => h.ApplicationState == ApplicationState.ClientNotStarted, "client not running");
            Assert.Equal("HealthState_ClientShutdown", notRunning.ApplicationStateTitle);
            Assert.Equal("HealthState_StartSkypeLabel", notRunning.ApplicationStateLinkText);
            Assert.NotNull(notRunning.ApplicationStateLinkAction);

            var lync = m_console.StartClient();
            Assert.Equal("HealthState_UserLoggedOut", m_health.Next(h => h.ApplicationState == ApplicationState.UserLoggedOut, "client found signed out").ApplicationStateTitle);

            // A single sign-in is expected to yield the self contact, an InTrial licence, a
            // presence menu and a logged-in state offering a background click action.
            lync.SignIn();
            Assert.Equal("Oscar Operator", self.Next(s => true, "self contact").LoggedInUser.Line1);
            Assert.Equal(AuthorizationState.InTrial, m_licence.Next(s => true, "licence check"));
            applicationMenu.Next(m => m.ApplicationMenu != null, "the logged-in console's presence menu");
            Assert.NotNull(m_health.Next(h => h.ApplicationState == ApplicationState.UserLoggedIn, "logged in").ClickOnBackgroundAction);

            lync.SignOut();
            // The signed-out message is the one of the wait for authorisation (ApplicationStateChangedArgsHelper).
            m_health.Next(h => h.ApplicationStateTitle == "HealthState_UserNotLoggedIn", "signed out");

            // Signing in again must repeat the licence check rather than reuse the earlier result.
            lync.SignIn();
            Assert.Equal(AuthorizationState.InTrial, m_licence.Next(s => true, "licence check at the new sign-in"));
            applicationMenu.Next(m => m.ApplicationMenu != null, "the presence menu after the new sign-in");
            lync.Shutdown();
            var shutdown = m_health.Next(h => h.ApplicationState == ApplicationState.ClientShutdown, "client shut down");
            Assert.Equal("HealthState_ClientShutdown", shutdown.ApplicationStateTitle);
            Assert.NotNull(shutdown.ApplicationStateLinkAction);

            // The client's library fails to load, then a retry finds an unsupported client version.
            var connectorEvents = (ISkypeClientConnectorEvents)m_console.Resolve<ICallManager>();
            // Both failures are raised before either is awaited; the two Next calls then expect
            // them in the same order.
            connectorEvents.OnSkypeLoadFailure();
            connectorEvents.OnSkypeVersionNotSupported();
            m_health.Next(h => h.ApplicationState == ApplicationState.SkypeAssemblyLoadFailure, "the library not loaded");
            m_health.Next(h => h.ApplicationState == ApplicationState.SkypeClientVersionNotSupported, "an unsupported version");
        }

        [Fact]
        public void ExpiredTrial_AuthorizationFails_NoCallHandlingStarts()
        {
            // Saved before the client and console start, so the first licence check reads a trial
            // reference 31 days back and reports Expired.
            m_console.Resolve<INonLicensedParameterAccessor>().SaveNonLicensedParameters(new NonLicensedTracking { TrialReferenceDay = DateTime.Now.AddDays(-31) });
            var lync = m_console.StartClient();
            lync.AddContact(Caller, "Carol Caller");
            lync.SignIn();

            // Unlike the first test, the client is already running and signed in when the console
            // starts.
            m_console.Start();

            Assert.Equal(AuthorizationState.Expired, m_licence.Next(s => true, "licence check"));
            m_console.Drain();
            // With the licence expired, a ringing call must reach neither the waiting region nor
            // the active region, so both recorders stay empty.
            lync.RingIn(Caller);
            m_console.Drain();
            Assert.Empty(m_waitingCall.Values);
            Assert.Empty(m_primaryCall.Values);
        }
    }
}
