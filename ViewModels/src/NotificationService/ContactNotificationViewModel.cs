/*
 * Wraps a contact for a notification toast, exposing commands that run the supplied make-call and
 * cancel actions. Id forwards the contact's Id, which NotificationServiceViewModel uses to match
 * toasts for de-duplication and removal.
 */
using System;
using System.Windows.Input;
using Contracts.ViewModel;
using Contracts.ViewModel.ActiveRegion;
using Utilities.Windows;

namespace ViewModels.NotificationService
{
    public class ContactNotificationViewModel : IActionableContactViewModel, INotificationViewModel
    {
        /// <summary>
        /// Autofac fills this delegate with the constructor below, so its parameter list has to
        /// keep matching the constructor's.
        /// </summary>
        public delegate INotificationViewModel ContactNotificationViewModelFactory(IContactViewModel contact,
            Action makeCallAction, Action cancelNotificationAction);

        public ContactNotificationViewModel(IContactViewModel contact, Action makeCallAction, Action cancelNotificationAction)
        {
            Contact = contact;

            // contact.Id is read here, so a null contact throws during construction. The same
            // formatted text is passed as both description arguments of DelegateCommand.
            var commandId = string.Format("NotifyMe: Make Call to {0}", contact.Id);
            MakeCallCommand = new DelegateCommand(makeCallAction, commandId, commandId);

            commandId = string.Format("Cancel NotifyMe: to {0}", contact.Id);
            CancelNotificationCommand = new DelegateCommand(cancelNotificationAction, commandId, commandId);
        }

        public IContactViewModel Contact { get; }

        public ICommand MakeCallCommand { get; }

        public string Id { get { return Contact.Id; } }

        public ICommand CancelNotificationCommand { get; }
    }
}
