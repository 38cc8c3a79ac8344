/*
 * Tests BatchActionRunner, which runs the start-up batch actions, and the waiting-call priority of
 * ConsoleCallHelper. RecordingAction writes its name into a shared list when run, so a test reads
 * the order of execution from the list, and it can be made to throw to show that a failure is
 * logged and the others still run. The priority test checks both ends of the scale and a midpoint,
 * for local and UTC times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AttendantConsole.Tests.Helpers;
using Contracts;
using Utilities;
using Xunit;

namespace AttendantConsole.Tests.Utilities
{
    public class UtilitiesTests
    {
        /// <summary>
        /// Its name is its order value, so the recorded names show which slot ran when.
        /// </summary>
        private class RecordingAction : IBatchAction, INamedAction
        {
            private readonly List<string> m_record;
            private readonly bool m_fails;

            public RecordingAction(BatchActionExecutionOrder order, List<string> record, bool fails = false)
            {
                BatchActionExecutionOrder = order;
                m_record = record;
                m_fails = fails;
            }

            public BatchActionExecutionOrder BatchActionExecutionOrder { get; }
            public string ActionName => BatchActionExecutionOrder.ToString();

            public void Execute()
            {
                m_record.Add(ActionName);
                if (m_fails)
                {
                    throw new InvalidOperationException("failed on purpose");
                }
            }
        }

        [Fact]
        public void BatchActionsRunInStartOrder_SubscribersBeforeVerifyAuthorisation()
        {
            var record = new List<string>();
            // Given out of order, so the runner must sort them by their execution order and not
            // keep the order of the list.
            var registered = new[]
            {
                BatchActionExecutionOrder.ShowToaster, BatchActionExecutionOrder.ActionRetrieveNewestLicense,
                BatchActionExecutionOrder.VerifyAuthorisation, BatchActionExecutionOrder.ActionCheckImminentLicenseExpiry,
                BatchActionExecutionOrder.ProcessLicenseRequest, BatchActionExecutionOrder.UserInterface,
            }.Select(o => new RecordingAction(o, record));

            new BatchActionRunner(registered.ToList(), new TestLogger()).Run();

            // The app data is loaded first; the licence prompts subscribe before the verification
            // raises its first status; the toaster shows last.
            Assert.Equal(new[] { "UserInterface", "ProcessLicenseRequest", "ActionCheckImminentLicenseExpiry",
                                 "VerifyAuthorisation", "ActionRetrieveNewestLicense", "ShowToaster" }, record);
        }

        [Fact]
        public void FailingBatchActionIsLoggedAndTheNextStillRuns()
        {
            var record = new List<string>();
            var logger = new TestLogger();
            // Once sorted, the failing UserInterface action runs before VerifyAuthorisation, so
            // the latter's record entry shows the runner went on after the throw.
            var actions = new List<IBatchAction>
            {
                new RecordingAction(BatchActionExecutionOrder.VerifyAuthorisation, record),
                new RecordingAction(BatchActionExecutionOrder.UserInterface, record, fails: true),
            };

            new BatchActionRunner(actions, logger).Run();

            Assert.Contains("VerifyAuthorisation", record);
            // The log line names both the failing action and the exception's message.
            Assert.Contains(logger.Lines, l => l.Contains("UserInterface") && l.Contains("failed on purpose"));
        }

        [Fact]
        public void WaitingCallPriorityGrowsWithWaitingTimeUpToNine()
        {
            // Fifteen seconds is half of 30 000 ms and gives about 4.5 of 9, while five minutes is
            // past the span, so the result stops at 9.
            const double maxToastTimeInMs = 30000;

            // DateTime.MinValue counts as no start time and gives 0, not the cap.
            Assert.Equal(0.0, ConsoleCallHelper.PriorityFromElapsedTime(DateTime.MinValue, maxToastTimeInMs));
            Assert.Equal(9.0, ConsoleCallHelper.PriorityFromElapsedTime(DateTime.Now.AddMinutes(-5), maxToastTimeInMs));
            Assert.InRange(ConsoleCallHelper.PriorityFromElapsedTime(DateTime.Now.AddSeconds(-15), maxToastTimeInMs), 4.4, 4.7);
            // The same moment given in UTC falls in the same band, so the kind of the DateTime is
            // taken into account.
            Assert.InRange(ConsoleCallHelper.PriorityFromElapsedTime(DateTime.UtcNow.AddSeconds(-15), maxToastTimeInMs), 4.4, 4.7);
            // A call that has just come in starts near 0; the small range allows for the time
            // passed between reading Now and the call.
            Assert.InRange(ConsoleCallHelper.PriorityFromElapsedTime(DateTime.Now, maxToastTimeInMs), 0.0, 0.2);
        }
    }
}
