/*
 * An exit action whose teardown unloads the licensing library's imported native DLL.
 */
using Contracts.ExitApp;
using Brisalix.Licensing;

namespace Utilities.Windows.ReleaseResources
{
    public class ReleaseLicenseResources : IExitAction
    {
        public void PerformTearDown()
        {
            BrisalixInterop.UnloadImportedDll();
        }
    }
}
