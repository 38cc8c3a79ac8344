/*
 * Handler signature taking the sender and a ResizeRequestedEventArgs; with no access modifier it
 * is internal to its assembly.
 */
namespace Views.WPF.Windows
{
    delegate void ResizeRequestedEventHandler(object sender, ResizeRequestedEventArgs e);
}
