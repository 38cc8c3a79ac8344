/*
 * Checks that preferences outlive a restart. A second CoreHost is built on the first one's folder,
 * inside the first one's using block, so the files are still there. Values are written through the
 * first container and read through the fresh one.
 */
using AttendantConsole.Tests.Helpers;
using Contracts.Preference;
using Xunit;

namespace AttendantConsole.Tests.ApplicationCore
{
    public class PreferencesTests
    {
        [Fact]
        public void SavedPreferences_RaiseChanged_AndAreReadOnTheNextStart()
        {
            using (var first = new CoreHost())
            {
                var preferences = first.Resolve<IPreferenceManager>();
                var changed = false;
                preferences.Changed += (sender, e) => changed = true;
                // 30 is the retention held before anything is saved in the new folder.
                Assert.Equal(30, first.Resolve<IApplicationPreferences>().HistoricalDataRetentionDays);

                // As ViewModels' preference window does: set through the groups, then save.
                first.Resolve<IApplicationPreferences>().HistoricalDataRetentionDays = 7;
                preferences.SkypePreferences.BlindTransferMode = BlindTransferMode.Standard;
                preferences.SavePreferences();
                Assert.True(changed);

                // The inner host's Dispose deletes the shared folder first. The outer host's later
                // delete then throws DirectoryNotFoundException, an IOException, which its Dispose
                // catches.
                using (var next = new CoreHost(first.Folder))
                {
                    var read = next.Resolve<IPreferenceManager>();
                    Assert.Equal(7, read.ApplicationPreferences.HistoricalDataRetentionDays);
                    Assert.Equal(BlindTransferMode.Standard, read.SkypePreferences.BlindTransferMode);
                }
            }
        }

        [Fact]
        public void ImminentExpiryWarningSuppressed_OutsideThePreferenceWindow_StillHoldsOnTheNextStart()
        {
            using (var first = new CoreHost())
            {
                // As ViewModels' ImminentLicenseExpiryViewModel does for "do not show this warning again": no save follows.
                first.Resolve<IApplicationPreferences>().IsImminentLicenseExpiryCheckDialogSuppressed = true;

                // No SavePreferences call is made here, so this passes only if setting the flag
                // writes the preference file itself.
                using (var next = new CoreHost(first.Folder))
                {
                    Assert.True(next.Resolve<IPreferenceManager>().ApplicationPreferences.IsImminentLicenseExpiryCheckDialogSuppressed);
                }
            }
        }
    }
}
