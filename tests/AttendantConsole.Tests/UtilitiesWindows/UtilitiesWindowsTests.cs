/*
 * Shows ExceptionForm for a thrown exception with an inner one, and checks that the reason label
 * has the outer message and the details box has the same text ExceptionInfo gave before the form
 * existed. The exception is thrown and caught so that it has a stack trace naming this test
 * method, which the details must contain. The form is really shown and its messages pumped, so the
 * test needs a display.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Utilities.Windows.Exception;
using Xunit;

namespace AttendantConsole.Tests.UtilitiesWindows
{
    public class UtilitiesWindowsTests
    {
        [Fact]
        public void ExceptionFormShowsTheDetailsTheExceptionActionsWereGiven()
        {
            // Windows Forms needs an X display: .ci/run runs the tests under xvfb-run.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")), "No X display: run the tests under xvfb-run.");

            System.Exception thrown;
            try
            {
                throw new InvalidOperationException("The call could not be parked", new TimeoutException("No answer from the client"));
            }
            catch (System.Exception exception)
            {
                thrown = exception;
            }

            // As ExceptionHandler does: the actions read the details before the form initialises them.
            var exceptionInfo = new ExceptionInfo(thrown, "");
            // Read before SetException, so the equality check below shows that the form does not
            // change the details the actions already have.
            var detailsGivenToActions = exceptionInfo.FullExceptionDetails;

            using (var form = new ExceptionForm())
            {
                form.SetException(exceptionInfo);
                form.Show();
                // Pumps the queued messages so the form has loaded and set up its controls before
                // they are read.
                Application.DoEvents();

                // Find searches nested containers by control name, and Single fails if the name is
                // missing or occurs twice.
                var reason = form.Controls.Find("m_reasonTextLabel", true).Single();
                var details = form.Controls.Find("m_exceptionTextBox", true).Single();
                Assert.True(form.Visible);
                Assert.False(string.IsNullOrWhiteSpace(form.Text));
                Assert.Equal("The call could not be parked", reason.Text);
                Assert.Equal(detailsGivenToActions, details.Text);
                Assert.Contains("System.InvalidOperationException", details.Text);
                Assert.Contains("System.TimeoutException: No answer from the client", details.Text);
                Assert.Contains(nameof(ExceptionFormShowsTheDetailsTheExceptionActionsWereGiven), details.Text);
                form.Close();
            }
        }
    }
}
