/*
 * Declares a collection reached only through disposable views. A reader can look up items and
 * count them, and a writer can also add, remove and clear. An upgradeable reader's Upgrade call
 * returns a writer.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.Libraries.Common.Collections
{
    public interface IReadWriteCollection<T>
    {
        IReadonlyCollection<T> GetReader();
        IWriteableCollection<T> GetWriter();
        IUpgradeableCollection<T> GetUpgradeable();
    }

    public interface IReadonlyCollection<T> : IEnumerable<T>, IDisposable
    {
        bool Contains(T item);

        int Count { get; }
    }

    public interface IWriteableCollection<T> : IReadonlyCollection<T>
    {
        void Add(T item);
        bool Remove(T item);
        void Clear();
    }

    public interface IUpgradeableCollection<T> : IReadonlyCollection<T>
    {
        IWriteableCollection<T> Upgrade();
    }
}
