/*
 * An observable list for WPF binding that can be locked. Items live in an inner
 * ObservableCollection, and most public members take a per-instance lock around it. The inner
 * collection's change and property notifications are re-raised with the bag as sender. Bulk
 * operations mute per-item collection-changed events and raise one Reset afterwards. A static list
 * keeps weak references to new bags. Whenever WPF registers a collection or view, each live bag in
 * it is handed to BindingOperations.EnableCollectionSynchronization together with its lock.
 * Bindings can then read a bag while other threads write under the same lock. Most removal methods
 * dispose the removed items unless told not to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Data;

namespace Utilities.Windows
{
    /// <summary>
    /// The ISyncedObservableList members and most explicit IList and ICollection members take no
    /// lock. Thread safety for them depends on the caller holding Sync.
    /// </summary>
    public class ObservableBag<TItem> : IList, ISyncedObservableList<TItem>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Static fields exist once per closed generic type, so all bags with the same TItem share
        /// this lock and list.
        /// </summary>
        private static readonly object m_weakBagSync;
        /// <summary>
        /// Holds the bags created since the last synchronization pass; weak references let unused
        /// bags still be collected.
        /// </summary>
        private static List<WeakReference<ObservableBag<TItem>>> m_weakBagReferences;

        static ObservableBag()
        {
            m_weakBagSync = new object();
            m_weakBagReferences = new List<WeakReference<ObservableBag<TItem>>>();

            // WPF raises these events when it registers a collection or view for binding; the
            // handlers enable synchronization for the pending bags at that point.
            BindingOperations.CollectionRegistering += OnCollectionRegistering;
            BindingOperations.CollectionViewRegistering += OnCollectionViewRegistering;
        }

        private readonly OptimizedObservableCollection m_collection = new OptimizedObservableCollection();
        /// <summary>
        /// Per-instance lock, exposed as Sync and SyncRoot and handed to WPF as the synchronization
        /// lock.
        /// </summary>
        private readonly object m_sync = new object();

        public ObservableBag()
        {
            lock (m_weakBagSync)
            {
                // The bag is registered at construction, so the next WPF registration event
                // enables synchronization for it.
                m_weakBagReferences.Add(new WeakReference<ObservableBag<TItem>>(this));
            }
            m_collection.CollectionChanged += OnCollectionChanged;
            ((INotifyPropertyChanged)m_collection).PropertyChanged += OnCollectionPropertyChanged;
        }

        /// <summary>
        /// Private backing events: the interfaces expose them explicitly, and the inner
        /// collection's events are forwarded to them.
        /// </summary>
        private event NotifyCollectionChangedEventHandler CollectionChanged;
        private event PropertyChangedEventHandler CollectionPropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { CollectionPropertyChanged += value; }
            remove { CollectionPropertyChanged -= value; }
        }

        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add { CollectionChanged += value; }
            remove { CollectionChanged -= value; }
        }

        /// <summary>
        /// Returns the same instance typed as ISyncedObservableList, whose members expect the
        /// caller to hold Sync.
        /// </summary>
        public ISyncedObservableList<TItem> AsSynced
        {
            get { return this; }
        }

        public int Count
        {
            get
            {
                int count = 0;
                lock (m_sync)
                {
                    count = m_collection.Count;
                }
                return count;
            }
        }

        public List<TItem> ToList()
        {
            List<TItem> items;
            lock (m_sync)
            {
                // A snapshot copy taken under the lock, so callers can iterate it without holding
                // Sync.
                items = m_collection.ToList();
            }
            return items;
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)m_collection).IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            // SyncRoot and Sync return the same object, so locking either one shares the bag's
            // lock.
            get { return m_sync; }
        }

        bool ICollection<TItem>.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)m_collection).IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return ((IList)m_collection).IsReadOnly; }
        }

        public object Sync
        {
            get { return m_sync; }
        }

        object IList.this[int index]
        {
            // Unlocked: reads and writes go straight to the inner collection.
            get { return m_collection[index]; }
            set { ((IList)m_collection)[index] = value; }
        }

        TItem IList<TItem>.this[int index]
        {
            get { return m_collection[index]; }
            set { m_collection[index] = value; }
        }

        public void Add(TItem item)
        {
            lock (m_sync)
            {
                m_collection.Add(item);
            }
        }

        public void AddRange(IEnumerable<TItem> items)
        {
            lock (m_sync)
            {
                m_collection.AddRange(items);
            }
        }

        public bool All(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                // On an empty bag All returns true.
                return m_collection.All(item => predicate(item));
            }
        }

        public bool Any(Predicate<TItem> predicate = null)
        {
            lock (m_sync)
            {
                // A null predicate means "any item at all", so an empty bag returns false.
                return predicate == null ? m_collection.Any() : m_collection.Any(item => predicate(item));
            }
        }

        public void Clear()
        {
            // Clear with no arguments disposes every item.
            Clear(true);
        }

        public void Clear(bool dispose)
        {
            lock (m_sync)
            {
                if (dispose)
                {
                    // Items are disposed first; the following Clear empties the collection in one
                    // call, which ObservableCollection reports as a single Reset.
                    foreach (TItem item in m_collection)
                    {
                        item.DisposeIfDisposable();
                    }
                }
                m_collection.Clear();
            }
        }

        public bool Contains(TItem item)
        {
            lock (m_sync)
            {
                return m_collection.Contains(item);
            }
        }

        public TItem First(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                // First throws InvalidOperationException when nothing matches; FirstOrDefault
                // returns default(TItem) instead.
                return m_collection.First(item => predicate(item));
            }
        }

        public TItem FirstOrDefault()
        {
            lock (m_sync)
            {
                return m_collection.FirstOrDefault();
            }
        }

        public TItem FirstOrDefault(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                return m_collection.FirstOrDefault(item => predicate(item));
            }
        }

        public void ForEach(Action<TItem> action)
        {
            lock (m_sync)
            {
                // The action runs with the lock held. Adding or removing items from inside it
                // makes the enumeration throw, and waiting on another thread that needs Sync
                // deadlocks.
                foreach (var item in m_collection)
                {
                    action(item);
                }
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)m_collection).CopyTo(array, index);
        }

        void ICollection<TItem>.CopyTo(TItem[] array, int index)
        {
            m_collection.CopyTo(array, index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Returns the inner collection's live enumerator; iterate it only while holding Sync,
            // or a change from another thread makes it throw.
            return m_collection.GetEnumerator();
        }

        int IList.Add(object value)
        {
            return ((IList)m_collection).Add(value);
        }


        bool IList.Contains(object value)
        {
            return ((IList)m_collection).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)m_collection).IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            ((IList)m_collection).Insert(index, value);
        }
        
        void IList.Remove(object value)
        {
            ((IList)m_collection).Remove(value);
        }

        void IList<TItem>.RemoveAt(int index)
        {
            // This RemoveAt disposes the removed item, while IList.RemoveAt does not.
            RemoveAtImpl(index, true);
        }

        int IList<TItem>.IndexOf(TItem item)
        {
            return m_collection.IndexOf(item);
        }

        void IList<TItem>.Insert(int index, TItem item)
        {
            m_collection.Insert(index, item);
        }

        public void Insert(int index, TItem item)
        {
            lock (m_sync)
            {
                m_collection.Insert(index, item);
            }
        }

        int ISyncedObservableList<TItem>.FindIndex(Predicate<TItem> predicate)
        {
            var index = -1;
            // Count takes the lock on every iteration; Monitor is re-entrant, so this works
            // whether or not the caller already holds Sync.
            for (int i = 0; i < Count; i++)
            {
                if (predicate(m_collection[i]))
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        int ISyncedObservableList<TItem>.FindLastIndex(Predicate<TItem> predicate)
        {
            var index = -1;
            for (int i = m_collection.Count - 1; i >= 0; i--)
            {
                if (predicate(m_collection[i]))
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        List<TItem> ISyncedObservableList<TItem>.GetRange(int index, int count)
        {
            // Validating first makes an out-of-range request throw, where Skip and Take alone
            // would quietly return a shorter list.
            VerifyRange(index, count);

            return m_collection.Skip(index).Take(count).ToList();
        }
        
        void ISyncedObservableList<TItem>.InsertRange(int index, IEnumerable<TItem> collection)
        {
            // Items are inserted at increasing positions, which keeps their input order. Example:
            // index 2 with three items places them at 2, 3 and 4, leaving insertIndex at 5.
            var insertIndex = index;
            // Per-item Insert events are suppressed. The Count and Item[] property changes still
            // fire for each item.
            using (new ChangeNotificationSuppressor(m_collection))
            {
                foreach (var item in collection)
                {
                    m_collection.Insert(insertIndex, item);
                    insertIndex++;
                }
            }
            // The index advanced only if at least one item was inserted; an empty input raises no
            // Reset.
            if (insertIndex > index)
            {
                m_collection.NotifyCollectionReset();
            }
        }
        
        void ISyncedObservableList<TItem>.Move(int fromIndex, int toIndex)
        {
            if (fromIndex == toIndex)
            {
                return;
            }

            var item = m_collection[fromIndex];
            // Example: moving from 1 to 4 in [a,b,c,d,e] lowers toIndex to 3 and removes b,
            // leaving [a,c,d,e]. Inserting at 3 then gives [a,c,d,b,e], so the item lands just
            // before the element originally at toIndex.
            if (fromIndex < toIndex)
            {
                --toIndex;
            }

            // The item is removed without disposing because it is re-inserted. Listeners see a
            // Remove followed by an Add, not a Move.
            RemoveAtImpl(fromIndex, false);

            m_collection.Insert(toIndex, item);
        }
        
        void ISyncedObservableList<TItem>.RemoveAt(int index, bool dispose)
        {
            RemoveAtImpl(index, dispose);
        }

        void ISyncedObservableList<TItem>.RemoveRange(int index, int count, bool dispose)
        {
            VerifyRange(index, count);

            using (new ChangeNotificationSuppressor(m_collection))
            {
                // Removing from the highest index down keeps the lower indices valid. Example:
                // index 2 and count 3 remove 4, then 3, then 2.
                for (int i = index + count - 1; i >= index; --i)
                {
                    RemoveAtImpl(i, dispose);
                }
            }

            // A count of 0 passes VerifyRange and raises nothing.
            if (count > 0)
            {
                m_collection.NotifyCollectionReset();
            }
        }

        public TItem Last(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                return m_collection.Last(item => predicate(item));
            }
        }

        public TItem LastOrDefault(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                return m_collection.LastOrDefault(item => predicate(item));
            }
        }

        public bool Remove(TItem item)
        {
            lock (m_sync)
            {
                return RemoveImpl(item, true);
            }
        }

        public bool Remove(TItem item, bool dispose)
        {
            lock (m_sync)
            {
                return RemoveImpl(item, dispose);
            }
        }

        public int RemoveAll(IEnumerable<TItem> items, bool dispose = true)
        {
            lock (m_sync)
            {
                int removedCount;
                using (new ChangeNotificationSuppressor(m_collection))
                {
                    // Sum pushes every item through RemoveImpl. Each call removes only the first
                    // equal occurrence, so an item listed twice removes two copies. Items not in
                    // the bag count as 0.
                    removedCount = items.Sum(i => RemoveImpl(i, dispose) ? 1 : 0);
                }
                if (removedCount > 0)
                {
                    // One Reset replaces the suppressed per-item Remove events; nothing is raised
                    // if no item was found.
                    m_collection.NotifyCollectionReset();
                }

                return removedCount;
            }
        }

        void IList.RemoveAt(int index)
        {
            m_collection.RemoveAt(index);
        }

        public bool RemoveFirst(Predicate<TItem> predicate, bool dispose = true)
        {
            lock (m_sync)
            {
                var item = m_collection.FirstOrDefault(i => predicate(i));
                // A match equal to default(TItem), such as null, is treated as not found, so such
                // items are never removed here.
                return !Equals(item, default(TItem)) && RemoveImpl(item, dispose);
            }
        }

        public bool RemoveFirst(Predicate<TItem> predicate, out TItem item, bool dispose = true)
        {
            lock (m_sync)
            {
                // The loop returns on the first match, so the lazy Where is not advanced after the
                // removal changes the collection.
                foreach (TItem i in m_collection.Where(i => predicate(i)))
                {
                    item = i;
                    RemoveImpl(item, dispose);
                    return true;
                }
                item = default(TItem);
                return false;
            }
        }

        public bool RemoveLast(Predicate<TItem> predicate, bool dispose = true)
        {
            lock (m_sync)
            {
                // Scanning from the end finds the last match, and removing by index avoids a
                // second search by equality.
                for (int i = m_collection.Count - 1; i >= 0; i--)
                {
                    if (predicate(m_collection[i]))
                    {
                        RemoveAtImpl(i, dispose);
                        return true;
                    }
                }
                return false;
            }
        }

        public bool RemoveLast(Predicate<TItem> predicate, out TItem item, bool dispose = true)
        {
            lock (m_sync)
            {
                for (int i = m_collection.Count - 1; i >= 0; i--)
                {
                    if (predicate(m_collection[i]))
                    {
                        item = m_collection[i];
                        RemoveAtImpl(i, dispose);
                        return true;
                    }
                }
                item = default(TItem);
                return false;
            }
        }

        public int RemoveWhere(Predicate<TItem> predicate, bool dispose = true)
        {
            lock (m_sync)
            {
                int removed = 0;
                using (new ChangeNotificationSuppressor(m_collection))
                {
                    // Walking backwards means a removal at i does not shift the indices still to
                    // be visited.
                    for (int i = m_collection.Count - 1; i >= 0; i--)
                    {
                        if (predicate(m_collection[i]))
                        {
                            RemoveAtImpl(i, dispose);
                            removed++;
                        }
                    }
                }

                if (removed > 0)
                {
                    m_collection.NotifyCollectionReset();
                }
                return removed;
            }
        }

        public TItem Single(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                // Single throws when there is no match or more than one; SingleOrDefault throws
                // only when there is more than one.
                return m_collection.Single(item => predicate(item));
            }
        }

        public TItem SingleOrDefault(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                return m_collection.SingleOrDefault(item => predicate(item));
            }
        }

        public int IndexOf(TItem item)
        {
            lock (m_sync)
            {
                return m_collection.IndexOf(item);
            }
        }

        public void RemoveAt(int index)
        {
            lock (m_sync)
            {
                RemoveAtImpl(index, true);
            }
        }

        public List<TItem> Where(Predicate<TItem> predicate)
        {
            lock (m_sync)
            {
                return m_collection.Where(i => predicate(i)).ToList();
            }
        }

        IEnumerator<TItem> IEnumerable<TItem>.GetEnumerator()
        {
            return m_collection.GetEnumerator();
        }

        private static void EnableSynchronizationForAllBags()
        {
            List<WeakReference<ObservableBag<TItem>>> weakBagReferences;
            lock (m_weakBagSync)
            {
                // The pending list is swapped out under the static lock and processed outside it.
                // Each bag is enabled once, dead references are dropped, and bags created
                // meanwhile wait for the next registration event.
                weakBagReferences = m_weakBagReferences;
                m_weakBagReferences = new List<WeakReference<ObservableBag<TItem>>>();
            }

            foreach (var weakBag in weakBagReferences)
            {
                ObservableBag<TItem> bag;
                if (weakBag.TryGetTarget(out bag))
                {
                    // WPF then calls LockCollection for every access it makes to this bag.
                    BindingOperations.EnableCollectionSynchronization(bag, bag.m_sync, bag.LockCollection);
                }
            }
        }

        private static void OnCollectionRegistering(object sender, CollectionRegisteringEventArgs e)
        {
            EnableSynchronizationForAllBags();
        }

        private static void OnCollectionViewRegistering(object sender, CollectionViewRegisteringEventArgs e)
        {
            EnableSynchronizationForAllBags();
        }

        /// <summary>
        /// ConditionalAttribute removes calls to this method from non-DEBUG builds. It throws if
        /// the current thread does not hold Sync.
        /// </summary>
        [Conditional("DEBUG")]
        private void GuardAgainstNonLockedOperation([CallerMemberName] string name = null)
        {
            if (Monitor.IsEntered(m_sync))
            {
                return;
            }
            
            throw new InvalidOperationException(string.Format("ObservableBag sync object was not locked during operation '{0}'", name));
        }

        /// <summary>
        /// Callback for WPF's collection synchronization: every read or write WPF performs runs
        /// inside the bag's lock. The collection, context and writeaccess arguments are ignored.
        /// </summary>
        private void LockCollection(IEnumerable collection, object context, Action accessmethod, bool writeaccess)
        {
            lock (m_sync)
            {
                accessmethod();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-raised with the bag as sender, so bound views see the bag rather than the inner
            // collection.
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnCollectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = CollectionPropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void RemoveAtImpl(int index, bool dispose)
        {
            if (!dispose)
            {
                m_collection.RemoveAt(index);
                return;
            }

            // The item is disposed before it is removed; if disposal throws, the item stays in the
            // collection.
            m_collection[index].DisposeIfDisposable();
            m_collection.RemoveAt(index);
        }

        private bool RemoveImpl(TItem item, bool dispose)
        {
            // Remove matches by Equals and takes the first occurrence; disposal happens only when
            // something was actually removed.
            var result = m_collection.Remove(item);
            if (result && dispose)
            {
                item.DisposeIfDisposable();

            }
            return result;
        }

        private void VerifyRange(int index, int count)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Index cannot be less than zero");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", "Count cannot be less than zero");
            }
            // Example: index 3 with count 2 on four items gives 5 > 4 and throws, while index 4
            // with count 0 is allowed.
            if (index + count > m_collection.Count)
            {
                throw new ArgumentException(string.Format("Invalid arguments - index {0}, count {1} for collection of length {2}", index, count, m_collection.Count));
            }
        }

        /// <summary>
        /// An ObservableCollection whose collection-changed events can be muted for bulk work;
        /// NotifyCollectionReset then reports the whole change at once.
        /// </summary>
        private sealed class OptimizedObservableCollection : ObservableCollection<TItem>
        {
            private bool m_suppressChangeNotifications;

            public void AddRange(IEnumerable<TItem> items)
            {
                if (items == null)
                {
                    throw new ArgumentNullException("items");
                }

                int itemCount = 0;
                using (new ChangeNotificationSuppressor(this))
                {
                    foreach (var item in items)
                    {
                        Add(item);
                        ++itemCount;
                    }
                }
                // An empty input raises no Reset.
                if (itemCount > 0)
                {
                    NotifyCollectionReset();
                }
            }

            internal void DisableChangeNotifications()
            {
                m_suppressChangeNotifications = true;
            }

            internal void EnableChangeNotifications()
            {
                m_suppressChangeNotifications = false;
            }

            internal void NotifyCollectionReset()
            {
                // "Count" and "Item[]" are the property names ObservableCollection itself raises,
                // so bindings on them refresh.
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            /// <summary>
            /// Only collection-changed events are muted. The base still raises Count and Item[]
            /// property changes for each item, and NotifyCollectionReset raises them once more.
            /// </summary>
            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                if (m_suppressChangeNotifications)
                {
                    return;
                }

                base.OnCollectionChanged(e);
            }
        }

        /// <summary>
        /// Used in using blocks, so notifications are re-enabled even if the bulk work throws; in
        /// that case no Reset is raised. The state is a single flag, not a count, so suppressors
        /// must not be nested.
        /// </summary>
        private sealed class ChangeNotificationSuppressor : IDisposable
        {
            private readonly OptimizedObservableCollection m_owner;
            
            public ChangeNotificationSuppressor(OptimizedObservableCollection owner)
            {
                if (owner == null)
                {
                    throw new ArgumentNullException("owner");
                }

                m_owner = owner;
                owner.DisableChangeNotifications();
            }

            public void Dispose()
            {
                m_owner.EnableChangeNotifications();
            }
        }
    }
}
