/*
 * Connects WPF's Help command (F1 by default) to a help viewer by numeric help id. The static
 * constructor binds ApplicationCommands.Help for every FrameworkElement. The binding exists only
 * once the class has been touched, for example by Initialise or by setting an id. The handler
 * reads the id attached to the sender and walks up the visual tree past elements whose id is 0.
 * Initialise must be called before help is shown, because ShowHelp reads the stored Lazy directly.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Contracts.Help;
using System;

namespace Utilities.Windows
{
    public static class HelpManager
    {
        /// <summary>
        /// An id of 0, the default, means "not set", so lookup falls back to the ancestors.
        /// </summary>
        public static readonly DependencyProperty IdProperty = DependencyProperty.RegisterAttached("Id", typeof (int), typeof (HelpManager));
        private static Lazy<IHelpViewer> m_helpViewer;

        static HelpManager()
        {
            CommandManager.RegisterClassCommandBinding(typeof (FrameworkElement), new CommandBinding(ApplicationCommands.Help, Executed));
        }

        public static void Initialise(Lazy<IHelpViewer> helpViewer)
        {
            m_helpViewer = helpViewer;
        }

        public static void ShowHelp(int helpId)
        {
            // The viewer is created only when help is first requested; if it resolves to null,
            // nothing is shown.
            var viewer = m_helpViewer.Value;
            if (viewer != null)
            {
                viewer.ShowHelp(helpId);
            }
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            ShowHelp(GetId(element));

        }

        public static void SetId(UIElement element, int value)
        {
            element.SetValue(IdProperty, value);
        }

        public static int GetId(UIElement element)
        {
            // Example: a button with id 0 inside a panel with id 42 returns 42. If no ancestor has
            // an id, the result is 0.
            int id = (int)element.GetValue(IdProperty);

            if (id != 0)
            {
                return id;
            }
            //check parent if 0
            var fe = element as FrameworkElement;

            if (fe != null)
            {
                // Only FrameworkElement parents are followed, so the walk stops at the first
                // parent of any other type.
                fe = VisualTreeHelper.GetParent(fe) as FrameworkElement;

                if (fe != null)
                {
                    return GetId(fe);
                }
            }

            return id;
        }
    }
}
