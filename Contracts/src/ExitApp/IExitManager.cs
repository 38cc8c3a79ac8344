/*
 * Declares a way to start exiting and a flag that tells whether shutdown is under way.
 */
namespace Contracts.ExitApp
{
    public interface IExitManager
    {
        void InitiateExit();
        bool IsShuttingDown { get; }
    }
}
