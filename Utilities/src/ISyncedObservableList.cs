/*
 * List contract that adds a Sync object, range operations, predicate searches, moving an item, and
 * removal that can also dispose the removed items.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    public interface ISyncedObservableList<T> : IList<T>
    {
        object Sync { get; }
        void AddRange(IEnumerable<T> items);
        int FindIndex(Predicate<T> predicate);
        int FindLastIndex(Predicate<T> predicate);
        List<T> GetRange(int index, int count);
        void InsertRange(int index, IEnumerable<T> collection);
        void Move(int fromIndex, int toIndex);
        void RemoveAt(int index, bool dispose);
        void RemoveRange(int index, int count, bool dispose);
    }
}
