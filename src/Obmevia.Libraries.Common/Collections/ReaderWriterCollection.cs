/*
 * Guards a List with a ReaderWriterLockSlim and gives out disposable views that hold the lock
 * while they live. GetReader takes a read lock, GetWriter a write lock and GetUpgradeable an
 * upgradeable read lock. Each view enters its lock in its constructor and leaves it in Dispose, so
 * a view must be disposed, on the thread that made it. The With… extensions wrap this in using
 * blocks. A view created while the current thread already holds a lock it would conflict with
 * skips locking, so nested views nest under the outer one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Obmevia.Libraries.Common.Serialization;

namespace Obmevia.Libraries.Common.Collections
{
    public class ReaderWriterCollection<T> : IReadWriteCollection<T>
    {
        #region Reader/Writer/Upgradeable wrappers

        private class ReadonlyCollection : IReadonlyCollection<T>
        {
            private readonly bool _ignoreLocking;
            protected readonly ReaderWriterCollection<T> _collection;

            public ReadonlyCollection(ReaderWriterCollection<T> collection)
                : this(collection, false)
            { }

            protected ReadonlyCollection(ReaderWriterCollection<T> collection, bool ignoreLocking)
            {
                _collection = collection;
                // If the thread already holds any mode of this lock, the reader neither enters nor
                // exits a read lock. Entering a read lock while holding the write or upgradeable
                // lock would otherwise fail under the lock's default no-recursion policy.
                _ignoreLocking = ignoreLocking
                                 || _collection._lock.IsReadLockHeld
                                 || _collection._lock.IsUpgradeableReadLockHeld
                                 || _collection._lock.IsWriteLockHeld;
                if (!_ignoreLocking) _collection._lock.EnterReadLock();
            }

            public IEnumerator<T> GetEnumerator()
            {
                // This returns the live list enumerator, so enumeration has to finish before the
                // view is disposed, while the lock still covers it.
                return _collection._list.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public virtual void Dispose()
            {
                if (!_ignoreLocking) _collection._lock.ExitReadLock();
            }

            public bool Contains(T item)
            {
                return _collection._list.Contains(item);
            }

            public int Count
            {
                get { return _collection._list.Count; }
            }
        }

        private sealed class WriteableCollection : ReadonlyCollection, IWriteableCollection<T>
        {
            private readonly bool _ignoreLocking;

            /// <summary>
            /// Passing true stops the base class from taking a read lock, so this view holds the
            /// write lock only.
            /// </summary>
            public WriteableCollection(ReaderWriterCollection<T> collection)
                : base(collection, true)
            {
                // It skips entering the lock only when the write lock is already held. An
                // upgradeable holder still enters write mode here, which is how Upgrade works.
                _ignoreLocking = _collection._lock.IsWriteLockHeld;
                if (!_ignoreLocking) _collection._lock.EnterWriteLock();
            }

            public void Add(T item)
            {
                _collection._list.Add(item);
            }

            public bool Remove(T item)
            {
                return _collection._list.Remove(item);
            }

            public void Clear()
            {
                _collection._list.Clear();
            }

            public override void Dispose()
            {
                if (!_ignoreLocking) _collection._lock.ExitWriteLock();
                // The base Dispose does nothing here, because this view was built with locking
                // ignored in the base.
                base.Dispose();
            }
        }

        private sealed class UpgradeableCollection : ReadonlyCollection, IUpgradeableCollection<T>
        {
            private readonly bool _ignoreLocking;

            public UpgradeableCollection(ReaderWriterCollection<T> collection)
                : base(collection, true)
            {
                // A held upgradeable or write lock already covers this view, so no further lock is
                // taken.
                _ignoreLocking = _collection._lock.IsUpgradeableReadLockHeld || _collection._lock.IsWriteLockHeld;
                if (!_ignoreLocking) _collection._lock.EnterUpgradeableReadLock();
            }

            public IWriteableCollection<T> Upgrade()
            {
                // The returned writer enters write mode while the upgradeable lock is still held.
                // The writer must be disposed before this upgradeable view.
                return new WriteableCollection(_collection);
            }

            public override void Dispose()
            {
                if (!_ignoreLocking) _collection._lock.ExitUpgradeableReadLock();
                base.Dispose();
            }
        }

        #endregion

        private readonly List<T> _list = new List<T>();
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        public ReaderWriterCollection() { }
        public ReaderWriterCollection(IEnumerable<T> source)
        {
            if (source != null) _list.AddRange(source);
        }

        [SerializeFake]
        private static IEnumerable<T> SerializeFake(ReaderWriterCollection<T> item)
        {
            // This copies the items under a read lock, so the serializer sees a stable snapshot.
            return item.ToList();
        }

        [SerializeConstructor]
        private static ReaderWriterCollection<T> SerializeConstructor(IEnumerable<T> source)
        {
            return new ReaderWriterCollection<T>(source);
        }

        public IReadonlyCollection<T> GetReader()
        {
            return new ReadonlyCollection(this);
        }

        public IWriteableCollection<T> GetWriter()
        {
            return new WriteableCollection(this);
        }

        public IUpgradeableCollection<T> GetUpgradeable()
        {
            return new UpgradeableCollection(this);
        }
    }

    /// <summary>
    /// Helpers that run a callback inside a correctly disposed view. Each one checks its arguments
    /// before taking any lock.
    /// </summary>
    public static class ReaderWriterCollectionExtensions
    {
        public static void WithReader<T>(this IReadWriteCollection<T> collection, Action<IReadonlyCollection<T>> action)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (action == null) throw new ArgumentNullException("action");

            using (var reader = collection.GetReader())
            {
                action(reader);
            }
        }

        public static TResult WithReader<T, TResult>(this IReadWriteCollection<T> collection, Func<IReadonlyCollection<T>, TResult> compute)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (compute == null) throw new ArgumentNullException("compute");

            using (var reader = collection.GetReader())
            {
                // The result is computed while the read lock is held. A lazy sequence returned
                // from compute would be enumerated after the lock is released.
                return compute(reader);
            }
        }

        public static void WithWriter<T>(this IReadWriteCollection<T> collection, Action<IWriteableCollection<T>> action)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (action == null) throw new ArgumentNullException("action");

            using (var writer = collection.GetWriter())
            {
                action(writer);
            }
        }

        public static void WithUpgradeable<T>(this IReadWriteCollection<T> collection, Action<IUpgradeableCollection<T>> action)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            if (action == null) throw new ArgumentNullException("action");

            using (var upgradeable = collection.GetUpgradeable())
            {
                action(upgradeable);
            }
        }

        public static void AddRange<T>(this IWriteableCollection<T> writer, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                writer.Add(item);
            }
        }

        /// <summary>
        /// This copies inside the read lock, so the returned list is detached from later writes.
        /// </summary>
        public static List<T> ToList<T>(this IReadWriteCollection<T> collection)
        {
            return collection.WithReader(reader => System.Linq.Enumerable.ToList(reader));
        }

        public static IReadWriteCollection<T> ToReaderWriter<T>(this ICollection<T> source)
        {
            return new ReaderWriterCollection<T>(source);
        }
    }
}
