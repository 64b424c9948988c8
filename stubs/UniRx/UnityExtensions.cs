// Stand-in for UniRx's Unity glue: AddTo, ObserveEveryValueChanged and Button.OnClickAsObservable.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx.Triggers;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class DisposableExtensions
    {
        /// <summary>Disposes when the component's GameObject is destroyed; at once if the component is gone.</summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (!gameObjectComponent)
            {
                disposable.Dispose();
                return disposable;
            }

            return AddTo(disposable, gameObjectComponent.gameObject);
        }

        /// <summary>Disposes when the GameObject is destroyed; at once if it is gone.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (!gameObject)
            {
                disposable.Dispose();
                return disposable;
            }

            ObservableTrigger.On<ObservableDestroyTrigger>(gameObject).Add(disposable);
            return disposable;
        }
    }

    public static class ObserveExtensions
    {
        /// <summary>
        /// Sends the selected value at once, then each frame in which it differs from the last one sent. Ends when
        /// the source is a Unity object that has been destroyed; any other source is watched until disposed.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class =>
            Rx.Create<TProperty>(observer =>
            {
                var unityObject = source as UnityEngine.Object;
                if (!(unityObject is null) && !unityObject)
                {
                    observer.OnCompleted();
                    return Disposable.Empty;
                }

                var comparer = EqualityComparer<TProperty>.Default;
                var last = propertySelector(source);
                observer.OnNext(last);
                IDisposable ticking = null;
                ticking = FrameTicker.EachFrame(() =>
                {
                    if (!(unityObject is null) && !unityObject)
                    {
                        ticking.Dispose();
                        observer.OnCompleted();
                        return;
                    }

                    TProperty value;
                    try
                    {
                        value = propertySelector(source);
                    }
                    catch (Exception e)
                    {
                        ticking.Dispose();
                        observer.OnError(e);
                        return;
                    }

                    if (!comparer.Equals(value, last))
                    {
                        last = value;
                        observer.OnNext(value);
                    }
                });
                return ticking;
            });
    }

    public static class UnityUIComponentExtensions
    {
        /// <summary>Emits on each click; the listener is on onClick while subscribed.</summary>
        public static IObservable<Unit> OnClickAsObservable(this Button button) =>
            Rx.Create<Unit>(observer =>
            {
                UnityAction click = () => observer.OnNext(default);
                button.onClick.AddListener(click);
                return Disposable.Create(() => button.onClick.RemoveListener(click));
            });
    }
}
