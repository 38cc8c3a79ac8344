/*
 * Contract for a component that is set up with a WPF Window through Initialize.
 */
using System.Windows;

namespace Views.WPF.Windows
{
    public interface ISkypeToastWindowSuppressor
    {
        void Initialize(Window window);
    }
}
