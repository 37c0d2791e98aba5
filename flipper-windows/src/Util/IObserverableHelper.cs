/*
 * Declares an observer registry with add, remove, and notify-by-action, plus a factory that
 * creates one for a given pair of observable and observer types.
 */
using System;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface IObserverableHelper<Tobserver>
    {
        void Add(Tobserver observer);
        void Remove(Tobserver observer);
        void Notify(Action<Tobserver> action);
    }

    public interface IObserverableHelperFactory
    {
        IObserverableHelper<Tobserver> Create<Tobservable, Tobserver>();
    }
}
