using System;
using Contracts.EventBroker.Enum;

namespace Contracts.EventBroker
{
    /// <summary>
    /// What the active region shows: which content is active, what the related pane holds, and
    /// whether it alerts.
    /// </summary>
    public class ActiveCallEventArgs : EventArgs
    {
        public ActiveCallEventArgs(ActiveContent activeContent, RelatedContent relatedContent, AlertLevel alertLevel)
        {
            ActiveContent = activeContent;
            RelatedContent = relatedContent;
            AlertLevel = alertLevel;
        }

        public ActiveContent ActiveContent { get; }
        public RelatedContent RelatedContent { get; }
        public AlertLevel AlertLevel { get; }
    }
}
