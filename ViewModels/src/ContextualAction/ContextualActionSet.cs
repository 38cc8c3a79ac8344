/*
 * Holds a list of contextual actions that WPF can bind to as a plain IList, and passes on the
 * inner ObservableCollection's CollectionChanged and PropertyChanged events as its own. Actions
 * added through the constructor, Add or AddRange are subscribed to RequestPlacingUpdate.
 * PlacingsUpdated is raised on each such request, or when an UpdatePlacings pass sees an IsPlaced
 * value change. Changes to the list and placing passes hold m_actionsSection, the object
 * registered with the binding system through the dispatcher. Dispose detaches the handlers,
 * disposes and clears the actions, and unregisters synchronization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;
using Utilities;
using Utilities.Windows.Controls;

namespace ViewModels.ContextualAction
{
  public class ContextualActionSet : IDisposable, IList, INotifyCollectionChanged, INotifyPropertyChanged
  {
    private readonly IDispatcher                       m_dispatcher;
    private readonly ObservableCollection<IContextualAction> m_actions  = new ObservableCollection<IContextualAction>();
    /// <summary>
    /// Lock object shared with WPF collection synchronization, so this class and the binding engine
    /// lock the same object around list access.
    /// </summary>
    private readonly object                            m_actionsSection = new object();
    public event EventHandler                          PlacingsUpdated;

    public ContextualActionSet(IDispatcher dispatcher, IEnumerable<IContextualAction> actions)
    {
      m_dispatcher = dispatcher;

      foreach (IContextualAction action in actions)
      {
        action.RequestPlacingUpdate += OnActionRequestsPlacingUpdate;
        m_actions.Add(action);
      }

      // Registration is queued on the dispatcher, so it takes effect when the dispatcher runs it,
      // not when the constructor returns.
      dispatcher.BeginInvoke(new Action(() => BindingOperations.EnableCollectionSynchronization(this, m_actionsSection)));
      // The constructor's initial adds come before these subscriptions, so they raise no forwarded
      // CollectionChanged.
      m_actions.CollectionChanged += OnCollectionChanged;
      ((INotifyPropertyChanged)m_actions).PropertyChanged += OnPropertyChanged;
    }

    public void Add(IContextualAction action)
    {
      action.RequestPlacingUpdate += OnActionRequestsPlacingUpdate;

      lock (m_actionsSection)
      {
        m_actions.Add(action);
      }
    }

    public void AddRange(IEnumerable<IContextualAction> actions)
    {
      // Holding the lock across the loop keeps the batch together; the nested lock in Add succeeds
      // because C# locks are re-entrant on the same thread.
      lock (m_actionsSection)
      {
        foreach (IContextualAction action in actions)
        {
          Add(action);
        }
      }
    }

    public void OnPlacingsUpdated()
    {
      PlacingsUpdated.Raise(this);
    }

    /// <summary>
    /// Raises PlacingsUpdated at most once, and only if some IsPlaced value differs after
    /// UpdateIsPlaced. For example, with three actions where only the second flips from false to
    /// true, changed becomes true and one event is raised.
    /// </summary>
    public void UpdatePlacings()
    {
      bool changed = false;

      lock (m_actionsSection)
      {
        foreach (IContextualAction action in m_actions)
        {
          bool prevIsPlaced = action.IsPlaced;
          action.UpdateIsPlaced();
          changed |= prevIsPlaced != action.IsPlaced;
        }
      }

      // The event is raised after the lock is released, so handlers run without holding
      // m_actionsSection.
      if (changed)
      {
        OnPlacingsUpdated();
      }
    }

    public event PropertyChangedEventHandler    PropertyChanged;
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public void Dispose()
    {
      // The forwarders are removed first, so the Clear below reaches no subscriber of this set.
      m_actions.CollectionChanged -= OnCollectionChanged;
      ((INotifyPropertyChanged)m_actions).PropertyChanged -= OnPropertyChanged;

      lock (m_actionsSection)
      {
        foreach (IContextualAction action in m_actions)
        {
          action.RequestPlacingUpdate -= OnActionRequestsPlacingUpdate;
          action.Dispose();
        }

        m_actions.Clear();
      }

      m_dispatcher.BeginInvoke(new Action(() => BindingOperations.DisableCollectionSynchronization(this)));
    }

    private void OnActionRequestsPlacingUpdate(object sender, EventArgs e)
    {
      OnPlacingsUpdated();
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The sender passed on is the inner collection, not this set.
      PropertyChanged?.Invoke(sender, e);
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      CollectionChanged?.Invoke(sender, e);
    }

    private IList ActionList
    {
      get
      {
        return m_actions;
      }
    }

    object ICollection.SyncRoot
    {
      get
      {
        return ActionList.SyncRoot;
      }
    }

    object IList.this[int index]
    {
      get
      {
        return ActionList[index];
      }

      set
      {
        ActionList[index] = value;
      }
    }

    int ICollection.Count
    {
      get
      {
        return m_actions.Count;
      }
    }

    bool IList.IsReadOnly
    {
      get
      {
        return ((IList)m_actions).IsReadOnly;
      }
    }

    bool IList.IsFixedSize
    {
      get
      {
        return false;
      }
    }

    bool ICollection.IsSynchronized
    {
      get
      {
        return ActionList.IsSynchronized;
      }
    }

    int IList.IndexOf(object value)
    {
      return ActionList.IndexOf(value);
    }

    void IList.Insert(int index, object value)
    {
      ActionList.Insert(index, value);
    }

    int IList.Add(object value)
    {
      return ActionList.Add(value);
    }

    void IList.Remove(object item)
    {
      // Items that are not IContextualAction are ignored rather than passed to the list.
      IContextualAction action = item as IContextualAction;
      if (action != null)
      {
        m_actions.Remove(action);
      }
    }

    void IList.RemoveAt(int index)
    {
      ActionList.RemoveAt(index);
    }

    void ICollection.CopyTo(Array array, int index)
    {
      ActionList.CopyTo(array, index);
    }

    bool IList.Contains(object value)
    {
      return ActionList.Contains(value);
    }

    void IList.Clear()
    {
      m_actions.Clear();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_actions.GetEnumerator();
    }
  }
}
