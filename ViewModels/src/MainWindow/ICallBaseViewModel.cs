/*
 * The common shape of each call entry that the parked, transferred, waiting and secondary call
 * view models extend: caller text, a call reference, selection and default commands, the time the
 * call entered its state and its display strings. SetCall supplies the call and two actions.
 */
namespace ViewModels.MainWindow
{
    using System;
    using System.Windows.Input;

    using Contracts;
    using Contracts.Call_Manager.Interfaces;

    public interface ICallBaseViewModel
    {
        string CallerCompany { get; }

        string CallerDisplayName { get; }

        CallRef CallReference { get; }

        ICommand SelectionCommand { get; }

        ICommand DefaultCommand { get; }

        /// <summary>
        /// Gets the time when call first got into this state.
        /// </summary>
        DateTime StateStartTime { get; }

        string TimeInStateString { get; }

        string GetStateTimeString();

        string CallInformationDisplayString { get; set; }

        void SetCall(IUICall call, Action selectionAction, Action defaultAction);
    }
}
