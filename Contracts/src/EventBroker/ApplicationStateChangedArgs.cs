using System;

namespace Contracts.EventBroker
{
    /// <summary>
    /// The message shown for an application state. Title, detail and link text are resource
    /// keys and may be null. LinkAction runs when the link is clicked, ClickOnBackgroundAction when
    /// the background is clicked; either may be null.
    /// </summary>
    public class ApplicationStateChangedArgs : EventArgs
    {
        public ApplicationStateChangedArgs(ApplicationState applicationState, string applicationStateTitle,
            string applicationStateDetail, string applicationStateLinkText, Action applicationStateLinkAction,
            Action clickOnBackgroundAction)
        {
            ApplicationState = applicationState;
            ApplicationStateTitle = applicationStateTitle;
            ApplicationStateDetail = applicationStateDetail;
            ApplicationStateLinkText = applicationStateLinkText;
            ApplicationStateLinkAction = applicationStateLinkAction;
            ClickOnBackgroundAction = clickOnBackgroundAction;
        }

        public ApplicationState ApplicationState { get; }
        public string ApplicationStateTitle { get; }
        public string ApplicationStateDetail { get; }
        public string ApplicationStateLinkText { get; }
        public Action ApplicationStateLinkAction { get; }
        public Action ClickOnBackgroundAction { get; }
    }
}
