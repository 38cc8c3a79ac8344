/*
 * Shows help for a numeric id, and uses 0 when the caller passes none.
 */
namespace Contracts.Help
{
    public interface IHelpViewer
    {
        void ShowHelp(int id = 0);
    }
}
