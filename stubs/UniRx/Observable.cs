// Stand-in for UniRx: Unit, Subject, the Observable factories and operators the game uses, and Subscribe; System.Reactive does the work.
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>The value of a stream that only tells that something happened.</summary>
    public struct Unit
    {
        public override string ToString() => "()";
    }

    /// <summary>A stream the owner pushes values into; subscribers get what is pushed after they subscribe.</summary>
    public sealed class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }

    public static class Observable
    {
        /// <summary>
        /// Emits 0 once the delay has passed in scaled game time, counted from the frame after the subscription
        /// (timeScale 0 holds it), then completes. Disposing the subscription cancels it.
        /// </summary>
        public static IObservable<long> Timer(TimeSpan dueTime) =>
            Rx.Create<long>(observer =>
            {
                int subscribedIn = Time.frameCount;
                double remaining = dueTime.TotalSeconds;
                IDisposable ticking = null;
                ticking = FrameTicker.EachFrame(() =>
                {
                    if (Time.frameCount == subscribedIn)
                    {
                        return;
                    }

                    remaining -= Time.deltaTime;
                    if (remaining <= 1e-6)
                    {
                        ticking.Dispose();
                        observer.OnNext(0);
                        observer.OnCompleted();
                    }
                });
                return ticking;
            });

        /// <summary>Emits 0, 1, 2, ... once a frame, after the scripts' Update.</summary>
        public static IObservable<long> EveryUpdate() => Count(FrameTicker.EachFrame);

        /// <summary>Emits 0, 1, 2, ... in each fixed step.</summary>
        public static IObservable<long> EveryFixedUpdate() => Count(FrameTicker.EachFixedStep);

        private static IObservable<long> Count(Func<Action, IDisposable> every) =>
            Rx.Create<long>(observer =>
            {
                long count = 0;
                return every(() => observer.OnNext(count++));
            });

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        /// <summary>Drops the source's values until the other stream emits.</summary>
        public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.SkipUntil(source, other);

        /// <summary>Passes the source's values until the other stream emits, then completes.</summary>
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);

        /// <summary>Completes when the target's GameObject is disabled or destroyed (at once if it is destroyed already).</summary>
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) =>
            !target || !target.gameObject
                ? Rx.Empty<T>()
                : Rx.TakeUntil(source, ObservableTrigger.On<ObservableDisableTrigger>(target.gameObject).Disabled);
    }

    public static class ObservableExtensions
    {
        /// <summary>An error that reaches a subscriber without onError is thrown, as in UniRx.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            System.ObservableExtensions.Subscribe(source, onNext, onError);
    }

    /// <summary>The streams' per-frame and per-fixed-step work, run on the engine's loop; a reset drops it.</summary>
    internal static class FrameTicker
    {
        private static readonly List<Ticker> frames = new List<Ticker>();
        private static readonly List<Ticker> fixedSteps = new List<Ticker>();

        static FrameTicker()
        {
            EngineLoop.Update += () => Run(frames);
            EngineLoop.FixedStep += () => Run(fixedSteps);
            EngineLoop.Resetting += () =>
            {
                frames.Clear();
                fixedSteps.Clear();
            };
        }

        /// <summary>Runs the tick each frame after the scripts' Update, until the result is disposed.</summary>
        public static IDisposable EachFrame(Action tick) => Add(frames, tick, false);

        /// <summary>As EachFrame, but ahead of the ticks already there.</summary>
        public static IDisposable EachFrameFirst(Action tick) => Add(frames, tick, true);

        /// <summary>Runs the tick in each fixed step, until the result is disposed.</summary>
        public static IDisposable EachFixedStep(Action tick) => Add(fixedSteps, tick, false);

        private static IDisposable Add(List<Ticker> tickers, Action tick, bool first)
        {
            var ticker = new Ticker { Tick = tick, Owner = tickers };
            tickers.Insert(first ? 0 : tickers.Count, ticker);
            return ticker;
        }

        /// <summary>Each tick runs on its own: one that throws is logged and the others still run.</summary>
        private static void Run(List<Ticker> tickers)
        {
            foreach (var ticker in tickers.ToArray())
            {
                if (tickers.Contains(ticker))
                {
                    EngineLoop.Call(ticker.Tick);
                }
            }
        }

        private sealed class Ticker : IDisposable
        {
            public Action Tick;
            public List<Ticker> Owner;

            public void Dispose() => Owner.Remove(this);
        }
    }
}
