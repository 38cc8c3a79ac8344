/*
 * Attaches to a window and gives the standard system commands (close, maximize, minimize, restore,
 * show system menu) handlers that call SystemCommands, so custom chrome can bind buttons to them.
 * Each handler acts on the window passed as the command parameter rather than the attached window,
 * so bindings must supply the window as CommandParameter. The can-execute checks read ResizeMode
 * and WindowState. A state-change handler asks WPF to requery them, so buttons enable and disable
 * as the window changes state.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Views.WPF.Windows
{
    public class DefaultWindowCommandBehaviour : Behavior<Window>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, OnCloseWindowCommand));
            AssociatedObject.CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, OnMaximizeWindowCommand, OnCanExecuteMaximizeWindowCommand));
            AssociatedObject.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, OnMinimizeWindowCommand, OnCanExecuteMinimizeWindowCommand));
            AssociatedObject.CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, OnRestoreWindowCommand, OnCanExecuteRestoreWindowCommand));
            AssociatedObject.CommandBindings.Add(new CommandBinding(SystemCommands.ShowSystemMenuCommand, OnShowSystemMenuCommand));
            AssociatedObject.StateChanged += OnWindowStateChanged;
        }

        private static void OnCanExecuteRestoreWindowCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            Window window = e.Parameter as Window;
            // Restore is allowed only on a resizable window that is maximized; for example, a
            // CanResize window in Normal state cannot restore, while the maximize check accepts
            // it.
            e.CanExecute = window != null && ((window.ResizeMode == ResizeMode.CanResize || window.ResizeMode == ResizeMode.CanResizeWithGrip) && window.WindowState == WindowState.Maximized);
        }

        private static void OnCanExecuteMinimizeWindowCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            Window window = e.Parameter as Window;
            // Any ResizeMode except NoResize qualifies, so CanMinimize windows pass, provided the
            // window is not already minimized.
            e.CanExecute = window != null && window.ResizeMode != ResizeMode.NoResize && window.WindowState != WindowState.Minimized;
        }

        private static void OnCanExecuteMaximizeWindowCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            Window window = e.Parameter as Window;
            e.CanExecute = window != null && ((window.ResizeMode == ResizeMode.CanResize || window.ResizeMode == ResizeMode.CanResizeWithGrip) && window.WindowState != WindowState.Maximized);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.StateChanged -= OnWindowStateChanged;
        }

        private static void OnWindowStateChanged(object sender, System.EventArgs e)
        {
            // The command system caches can-execute results until a requery. Without this, the
            // maximize and restore buttons would keep the state from before the change.
            CommandManager.InvalidateRequerySuggested();
        }

        private static void OnShowSystemMenuCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // This is a hard cast: a parameter that is not a Window throws here, while a null
            // parameter reaches the check below.
            Window window = (Window) e.Parameter;
            if (window == null)
            {
                return;
            }

            window.ApplyTemplate();

            // The menu is placed just below the caption. It uses the height of a Grid named
            // PART_Caption when the template has one, otherwise the system caption height.
            var caption = window.Template.FindName("PART_Caption", window) as System.Windows.Controls.Grid;
            double captionheight = (caption != null ? caption.ActualHeight : SystemParameters.WindowCaptionHeight);

            // For example, with Left 100, Top 50 and a 30-high caption, the menu opens at (100,
            // 80).
            SystemCommands.ShowSystemMenu(window, new Point(window.Left, window.Top + captionheight));
        }

        private static void OnMinimizeWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow((Window) e.Parameter);
        }

        private static void OnMaximizeWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow((Window) e.Parameter);
        }

        private static void OnCloseWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow((Window) e.Parameter);
        }

        private static void OnRestoreWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow((Window) e.Parameter);
        }
    }
}
