using System;

namespace Contracts.Call_Manager.Interfaces
{
    /// <summary>
    /// A call as the UI shows it. CurrentStartTime is the start of the running timer, and
    /// TimerResourceString is the resource key of the timer's label.
    /// </summary>
    public interface IUICall
    {
        CallRef CallReference { get; }
        IUIContact Contact { get; }
        /// <summary>
        /// Null when the call carries no extra information.
        /// </summary>
        CallInformation CallInformation { get; }
        string QueueName { get; }
        DateTime CurrentStartTime { get; }
        string TimerResourceString { get; }
    }
}
