// Stand-in for UniRx: Observable.Timer and Observable.EveryUpdate on the engine clock, with Where
// and Subscribe. A subscription ends when it is disposed (AddTo ties it to a component).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        sealed class Ticker : IObservable<long>
        {
            internal double due;
            internal bool once;

            public IDisposable Subscribe(IObserver<long> observer) => new Subscription(this, observer);
        }

        sealed class Subscription : IDisposable
        {
            static readonly List<Subscription> live = new List<Subscription>();
            readonly Ticker source;
            readonly IObserver<long> observer;
            readonly double startedAt = PlayerLoop.time;
            long count;
            bool disposed;

            static Subscription() => PlayerLoop.updateHooks.Add(() =>
            {
                foreach (var s in live.ToList()) if (!s.disposed) s.Tick();
                live.RemoveAll(s => s.disposed);
            });

            internal Subscription(Ticker source, IObserver<long> observer)
            {
                this.source = source;
                this.observer = observer;
                live.Add(this);
            }

            void Tick()
            {
                if (source.once && PlayerLoop.time < startedAt + source.due - 1e-9) return;
                if (source.once) disposed = true;
                observer.OnNext(count++);
                if (source.once) observer.OnCompleted();
            }

            public void Dispose() => disposed = true;
        }

        sealed class Filter<T> : IObservable<T>
        {
            internal IObservable<T> source;
            internal Func<T, bool> predicate;

            /// <summary>
            /// The filter's inner observer drops OnCompleted, so a finished Timer never completes
            /// the filtered stream in this stub. UniRx's Where passes completion on.
            /// </summary>
            public IDisposable Subscribe(IObserver<T> observer) =>
                source.Subscribe(new Observer<T>(x => { if (predicate(x)) observer.OnNext(x); }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            public Observer(Action<T> onNext) { this.onNext = onNext; }
            public void OnNext(T value) => onNext(value);
            public void OnError(Exception error) => throw error;
            public void OnCompleted() { }
        }

        public static IObservable<long> Timer(TimeSpan dueTime) => new Ticker { due = dueTime.TotalSeconds, once = true };

        public static IObservable<long> EveryUpdate() => new Ticker();

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            new Filter<T> { source = source, predicate = predicate };

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new Observer<T>(onNext));
    }
}
