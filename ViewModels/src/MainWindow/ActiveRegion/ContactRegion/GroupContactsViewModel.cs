/*
 * Keeps the list of contact groups and the contacts of the currently selected group, driven by
 * events from the contact broker. Each added group replaces any entry with the same id and gets
 * its own subscription to that group's contact stream, held in a dictionary keyed by group id so a
 * re-add or a removal disposes the old one. Contact batches are applied only when they belong to
 * the selected group, and changing the current group clears the contact list and re-points the
 * selection. Both lists are sorted through their default collection views, and a clear-UI event
 * empties both.
 */
using Autofac;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Data;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.ViewModel.ActiveRegion;
using Localisation.Globalisation;
using Reactive.Bindings.Extensions;
using Utilities;
using Utilities.Windows;
using ContactViewModelFactory = ViewModels.MainWindow.Contact.ContactViewModel.ContactViewModelFactory;
using EventArgs = System.EventArgs;

namespace ViewModels.MainWindow.ActiveRegion.ContactRegion
{
  public class GroupContactsViewModel : Observable, IGroupContactsViewModel
  {
    #region Fields

    private readonly ContactViewModelFactory m_contactViewModelFactory;
    private readonly IResourceLookup m_lookup;
    /// <summary>
    /// At most one live contact subscription per group id, replaced when the group is added again
    /// and removed with the group.
    /// </summary>
    private readonly Dictionary<string, IDisposable> m_contactSubscriptions = new Dictionary<string, IDisposable>();
    private IContactViewModel m_selectedContact;
    private ContactGroupAddedArg m_selectedGroup;

    #endregion

    #region Constructor

    public GroupContactsViewModel(IContactEventBroker contactEventBroker,
                                  ContactViewModelFactory contactViewModelFactory,
                                  IApplicationEventBroker applicationEventBroker,
                                  IActiveRegionEventBroker activeRegionEvents,
                                  IResourceLookup lookup)
    {
      m_contactViewModelFactory = contactViewModelFactory;
      m_lookup = lookup;
      GroupContacts = new ObservableBag<IContactViewModel>();

      contactEventBroker.ContactGroupAdded.Subscribe(OnContactGroupAdded);
      contactEventBroker.ContactGroupRemoved.Subscribe(OnContactGroupRemoved);
      contactEventBroker.CurrentContactGroupChanged
                        .Select(x => x.GroupId)
                        .Subscribe(OnCurrentContactGroupChanged);

      applicationEventBroker.ClearUI.ObserveOnUIDispatcher().Subscribe(x => OnClearUI());

      //Listen to RMT and MRD events to clear selected contact group item
      activeRegionEvents.ActiveRegionActiveCallChanged
                        .Select(x => x.RelatedContent)
                        .ObserveOnUIDispatcher()
                        .Subscribe(ClearSelectedItem);

      // The default view is the one WPF bindings use for the collection, so these sorts apply
      // wherever the bag is shown: groups by Priority and then GroupName, contacts by Line1, all
      // resolved as property names at run time.
      var groupsView = (ListCollectionView)CollectionViewSource.GetDefaultView(ContactGroups);
      groupsView.SortDescriptions.Add(new SortDescription("Priority", ListSortDirection.Ascending));
      groupsView.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));

      var contactsView = (ListCollectionView)CollectionViewSource.GetDefaultView(GroupContacts);
      contactsView.SortDescriptions.Add(new SortDescription("Line1", ListSortDirection.Ascending));
    }

    #endregion

    #region Methods

    private void OnClearUI()
    {
      GroupContacts.Clear();
      ContactGroups.Clear();
    }

    /// <summary>
    /// Any related content other than an active call drops the contact selection; setting null runs
    /// no selection command, because the setter only executes a non-null contact's command.
    /// </summary>
    private void ClearSelectedItem(RelatedContent relatedContent)
    {
      //For Recording Mode != ACTIVE CALL
      if (relatedContent != RelatedContent.ActiveCall)
      {
        SelectedContact = null;
      }
    }

    #endregion

    #region Properties

    public ObservableBag<ContactGroupAddedArg> ContactGroups { get; } = new ObservableBag<ContactGroupAddedArg>();

    public ContactGroupAddedArg SelectedGroup
    {
      get { return m_selectedGroup; }
      set
      {
        // The group's action runs only when the value actually changes, so picking the same group
        // again does nothing, and null runs nothing.
        if (SetAndRaiseIfChanged(ref m_selectedGroup, value))
        {
          m_selectedGroup?.GroupAction?.Invoke();
        }
      }
    }

    public ObservableBag<IContactViewModel> GroupContacts { get; }

    public IContactViewModel SelectedContact
    {
      get { return m_selectedContact; }
      set
      {
        if (SetAndRaiseIfChanged(ref m_selectedContact, value))
        {
          // CanExecute is checked with null, while Execute receives the contact's Id.
          var selectionCommand = m_selectedContact?.SelectionCommand;
          if (selectionCommand?.CanExecute(null) == true)
          {
            selectionCommand.Execute(m_selectedContact?.Id);
          }
        }
      }
    }

    private void OnCurrentContactGroupChanged(string currentGroupId)
    {
      //Don't wipe list if the same group is selected.
      if (string.Equals(SelectedGroup?.GroupId, currentGroupId, StringComparison.Ordinal))
      {
        return;
      }

      GroupContacts.Clear();
      // The backing field is set directly, so the new group's GroupAction is not invoked; only the
      // property change is raised. An id matching no group leaves the selection null.
      m_selectedGroup = ContactGroups.FirstOrDefault(g => string.Equals(currentGroupId, g.GroupId, StringComparison.Ordinal));

      OnPropertyChanged(nameof(SelectedGroup));
    }

    private void OnContactGroupAdded(ContactGroupAddedArg contactGroup)
    {
      var groupId = contactGroup.GroupId;
      // The name is replaced by what the lookup returns for it, with the name itself passed as the
      // second argument.
      contactGroup.GroupName = m_lookup.Lookup(contactGroup.GroupName, contactGroup.GroupName);

      // A group added again replaces its old entry; RemoveWhere changes nothing when there is none.
      ContactGroups.RemoveWhere(g => string.Equals(g.GroupId, groupId, StringComparison.Ordinal), true);

      ContactGroups.Add(contactGroup);

      IDisposable oldSubscription;

      if (m_contactSubscriptions.TryGetValue(groupId, out oldSubscription))
      {
        oldSubscription.Dispose();
      }

      //Overwrite any old subscription for this group with the new one
      m_contactSubscriptions[groupId] = contactGroup.GroupContactsObservable.Subscribe(OnGroupContactsAdded);
    }

    private void OnContactGroupRemoved(ContactGroupRemovedArg contactGroupRemovedArg)
    {
      string groupToRemoveId = contactGroupRemovedArg?.GroupId;

      // Removing the selected group goes through the SelectedGroup setter, which raises the change
      // but runs no action for null.
      if (string.Equals(SelectedGroup?.GroupId, groupToRemoveId, StringComparison.Ordinal))
      {
        GroupContacts.Clear();
        SelectedGroup = null;
      }

      var existingGroup = ContactGroups.FirstOrDefault(g => string.Equals(groupToRemoveId, g.GroupId, StringComparison.Ordinal));
      if (existingGroup != null)
      {
        ContactGroups.RemoveWhere(g => string.Equals(g.GroupId, groupToRemoveId, StringComparison.Ordinal), true);
      }

      if (m_contactSubscriptions.TryGetValue(groupToRemoveId, out IDisposable subscription))
      {
        subscription.Dispose();
        m_contactSubscriptions.Remove(groupToRemoveId);
      }
    }

    private void OnGroupContactsAdded(GroupContactsArgs groupContactsArgs)
    {
      //We no longer want to load contact in this group
      if (!string.Equals(SelectedGroup?.GroupId, groupContactsArgs.GroupId))
      {
        return;
      }

      foreach (var contact in groupContactsArgs.Contacts)
      {
        var contactId = contact.Contact.Id;

        IContactViewModel contactViewModel;
        // Finding and adding under the bag's Sync lock keeps one view model per contact id;
        // SetContact runs outside the lock and updates an already listed contact in place.
        lock (GroupContacts.Sync)
        {
          contactViewModel = GroupContacts.FirstOrDefault(item => string.Equals(item.Id, contactId, StringComparison.Ordinal));

          if (contactViewModel == null)
          {
            contactViewModel = m_contactViewModelFactory.Invoke();
            GroupContacts.Add(contactViewModel);
          }
        }

        contactViewModel.SetContact(contact.Contact, contact.ContactAction);
      }
    }

    #endregion
  }
}
