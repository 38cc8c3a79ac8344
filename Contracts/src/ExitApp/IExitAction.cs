/*
 * Declares one parameterless teardown method, PerformTearDown.
 */
namespace Contracts.ExitApp
{
    public interface IExitAction
    {
        void PerformTearDown();
    }
}
