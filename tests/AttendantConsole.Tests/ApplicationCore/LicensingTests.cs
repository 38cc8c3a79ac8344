/*
 * Exercises the trial and licence path of the application core, each test on its own CoreHost and
 * temporary folder. A test class instance is made per test, and Dispose removes the folder. The
 * tests cover three cases: a first start and sign-in whose two encrypted tracking copies are read
 * back, disagreeing copies judged by the authorisation service, and a licence request sent to a
 * local server that refuses it.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using ApplicationCore.Authorization;
using AttendantConsole.Tests.Helpers;
using Contracts;
using Contracts.EventBroker;
using LicenseServer;
using Utilities;
using Utilities.AppData;
using Xunit;

namespace AttendantConsole.Tests.ApplicationCore
{
    public class LicensingTests : IDisposable
    {
        private readonly CoreHost m_host = new CoreHost();

        public void Dispose()
        {
            m_host.Dispose();
        }

        /// <summary>
        /// The start as the program runs it: the batch actions run (StartupAuthorizationService connects the
        /// request stream), then Call.Manager asks for authorisation when the user is signed in.
        /// </summary>
        private (AuthorizationState? authorized, bool failed) StartAndSignIn()
        {
            // The outcome is read from the callbacks. If neither runs before the method returns,
            // authorized stays null and failed stays false, so the tests rely on the request being
            // handled during OnNext.
            AuthorizationState? authorized = null;
            var failed = false;
            // Run must come first. The broker's request stream is a connectable replay, so a
            // request pushed before it is connected reaches no one and is lost.
            m_host.Resolve<BatchActionRunner>().Run();
            m_host.Broker.VerifyAuthorizationRequests.OnNext(new AuthorizationArgs(null, state => authorized = state, () => failed = true));
            return (authorized, failed);
        }

        /// <summary>
        /// Both helpers open a tracking copy by its already moved path rather than through the
        /// host's factory, so they add nothing to TrackingFiles.
        /// </summary>
        private NonLicensedTracking ReadTracking(string file) => new FileRepository<NonLicensedTracking>(file, new TestLogger()).LoadJson(false);

        private void WriteTracking(string file, NonLicensedTracking tracking) => new FileRepository<NonLicensedTracking>(file, new TestLogger()).SaveEncryptedJson(tracking, false);

        [Fact]
        public void FirstStartWithoutLicence_Gets30DayTrial_WrittenEncryptedToBothTrackingFiles()
        {
            var (authorized, failed) = StartAndSignIn();

            Assert.Equal(AuthorizationState.InTrial, authorized);
            Assert.False(failed);
            Assert.Equal(2, m_host.TrackingFiles.Count);
            foreach (var file in m_host.TrackingFiles)
            {
                // A Base64 body is what shows the copy was saved encrypted rather than as plain
                // JSON.
                Assert.True(File.ReadAllText(file).IsBase64String(), file + " is not encrypted");
                var tracking = ReadTracking(file);
                Assert.True(tracking.TrialIsEligible);
                Assert.Equal(30, tracking.TrialDaysLeft);
            }
        }

        [Fact]
        public void TrackingCopies_TrialSwitchedOffWins_ElseTheLaterTrialDay()
        {
            var authorization = m_host.Resolve<IAuthorizationService>();
            // TrackingFiles fills as the host's factory is called. These indexes assume that
            // resolving the service created both repositories, per machine first.
            string perMachine = m_host.TrackingFiles[0], perUser = m_host.TrackingFiles[1];

            // Both in trial: the copy last counted (the later reference day) holds the days left.
            WriteTracking(perMachine, new NonLicensedTracking { TrialDaysLeft = 30, TrialReferenceDay = DateTime.Now.AddDays(-2) });
            WriteTracking(perUser, new NonLicensedTracking { TrialDaysLeft = 10, TrialReferenceDay = DateTime.Now.AddDays(-1) });
            var status = authorization.EvaluateAuthorizationPredicates();
            Assert.Equal(AuthorizationState.InTrial, status.State);
            // The per-user copy has the later reference day, so it is taken: its 10 days, less the
            // one day since yesterday, give 9.
            Assert.Equal(9, status.DaysLeft);

            // A copy whose trial was switched off wins over one still in trial, so a fresh copy restarts nothing.
            WriteTracking(perMachine, new NonLicensedTracking { TrialIsEligible = false, TrialDaysLeft = 0 });
            WriteTracking(perUser, new NonLicensedTracking());
            Assert.Equal(AuthorizationState.Unknown, authorization.EvaluateAuthorizationPredicates().State);
        }

        [Fact]
        public async Task RequestingALicence_ReachesTheServer_AndReturnsItsRefusal()
        {
            // The server listens on the port of the configured licence server address, so the
            // service's request reaches it.
            var port = new Uri(ConfigurationManager.AppSettings["LicenseServer"]).Port;
            using (var server = new RefusingLicenseServer(port))
            {
                server.Start();

                var result = await m_host.Resolve<ILicenseRetrievalService>().GetLicenseAsync("KEY-1", string.Empty, "Example Ltd");

                Assert.False(result.IsSuccessful);
                // The expected message is the server's answer with its leading "error:" cut off
                // and the rest trimmed.
                Assert.Equal(RefusingLicenseServer.RefusalAnswer.Substring("error:".Length).Trim(), result.ErrorMessage);
            }
            var runTime = m_host.Resolve<IRunTimeAccessor>();
            // A refused request must leave no licence file in either the per-user or the
            // per-machine folder.
            Assert.False(File.Exists(runTime.PerUserLicenseFile) || File.Exists(runTime.PerMachineLicenseFile));
        }
    }
}
