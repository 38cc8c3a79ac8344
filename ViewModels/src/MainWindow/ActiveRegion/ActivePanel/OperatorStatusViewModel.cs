/*
 * Shows the logged-in operator: each SelfChanged event updates UserName from Line1, CompanyName
 * and the contact view model. Connect is called only after all three have subscribed, so none of
 * them misses an event published on connection.
 */
using System;
using System.Reactive.Linq;
using Contracts;
using Contracts.ViewModel.ActiveRegion;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Contracts.EventBroker;


namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
    public class OperatorStatusViewModel : IOperatorStatusViewModel
    {
        public OperatorStatusViewModel(IContactViewModel contactViewModel,
             IApplicationEventBroker applicationEvents)
        {
            ContactViewModel = contactViewModel;

            var selfChanged = applicationEvents.SelfChanged;
            UserName = selfChanged.Select(x => x.LoggedInUser.Line1).ToReactiveProperty();
            CompanyName = selfChanged.Select(x => x.LoggedInUser.Company).ToReactiveProperty();

            selfChanged.Subscribe(x =>
            {
                ContactViewModel.SetContact(x.LoggedInUser, null);
            });

            selfChanged.Connect();
        }

        public ReactiveProperty<string> CompanyName { get; set; }
        public ReactiveProperty<string> UserName { get; set; }
        public IContactViewModel ContactViewModel { get; set; }

    }
}
