/*
 * When the container starts it, checks the system clock against two fixed dates. It shows a
 * message and asks the application to shut down when the clock is before the first date or the
 * second has been reached. Otherwise it warns when fewer than eight days remain.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Autofac;

namespace Views.WPF
{
    public class BetaTimeBomb : IStartable
    {
        public void Start()
        {
            var expiryDate = new DateTime(2016, 11, 1);

            if (DateTime.Now < expiryDate)
            {
                MessageBox.Show("The TouchPoint Attendant application has detected a problem with the computer's calendar. Please fix this and try starting the application again.");
                FreeResourcesAndShutDownConsole();
            }

            var expiry = new DateTime(2017, 1, 31);
            // The cast truncates toward zero: 7.9 days left gives 7, and 0.5 days gives 0, which
            // the next check treats as expired.
            int daysRemaining = (int) (expiry - DateTime.Now).TotalDays;

            if (daysRemaining <= 0)
            {
                MessageBox.Show("The TouchPoint Attendant application has expired. Please upgrade to the next beta version.");
                FreeResourcesAndShutDownConsole();
            }
            
            if (daysRemaining < 8)
            {
                MessageBox.Show(string.Format("The TouchPoint Attendant application will expire in {0} days, after which it will no longer run.", daysRemaining));
            }
        }

        /// <summary>
        /// Closes the process's main window, releases the Process object, then asks the WPF
        /// application to shut down. Application.Current must exist, so Start has to run after the
        /// Application object is created.
        /// </summary>
        private void FreeResourcesAndShutDownConsole()
        {
            using (Process p = Process.GetCurrentProcess())
            {
                p.CloseMainWindow();
                p.Close();
            }

            Application.Current.Shutdown();
        }
    }
}
