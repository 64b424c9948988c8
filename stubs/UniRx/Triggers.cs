// Stand-in for UniRx.Triggers: hidden scripts that turn an object's Unity messages into streams.
using System;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.EventSystems;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        /// <summary>The colliders entering a trigger on the component's object; completes when it is destroyed.</summary>
        public static IObservable<Collider> OnTriggerEnterAsObservable(this Component component) =>
            !component || !component.gameObject
                ? Rx.Empty<Collider>()
                : ObservableTrigger.On<ObservableTriggerEnterTrigger>(component.gameObject).Entered;

        /// <summary>The pointer presses on the component's object; completes when it is destroyed.</summary>
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this UIBehaviour component) =>
            !component || !component.gameObject
                ? Rx.Empty<PointerEventData>()
                : ObservableTrigger.On<ObservablePointerDownTrigger>(component.gameObject).Pressed;
    }

    /// <summary>
    /// A hidden script that UniRx puts on an object, one of each kind. Its state is in subjects and disposables, which
    /// Instantiate does not copy, so a copy starts with no subscribers, as in Unity.
    /// </summary>
    internal abstract class ObservableTrigger : MonoBehaviour
    {
        public static T On<T>(GameObject gameObject) where T : ObservableTrigger =>
            gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    /// <summary>Disposes what AddTo gave it when the object is destroyed.</summary>
    internal sealed class ObservableDestroyTrigger : ObservableTrigger
    {
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private IDisposable watch;

        public void Add(IDisposable disposable)
        {
            disposables.Add(disposable);

            // Unity sends OnDestroy only to scripts that woke, so a trigger on an object that was never active is
            // watched until it wakes; if the object is destroyed first, the frame after, before the streams tick.
            if (!awoken && watch == null)
            {
                watch = FrameTicker.EachFrameFirst(() =>
                {
                    if (awoken || !this)
                    {
                        watch.Dispose();
                        if (!awoken)
                        {
                            disposables.Dispose();
                        }
                    }
                });
            }
        }

        private void OnDestroy() => disposables.Dispose();
    }

    /// <summary>Tells when the object is disabled or destroyed, for TakeUntilDisable.</summary>
    internal sealed class ObservableDisableTrigger : ObservableTrigger
    {
        private readonly Subject<Unit> disabled = new Subject<Unit>();

        public IObservable<Unit> Disabled => disabled;

        private void OnDisable() => disabled.OnNext(default);

        private void OnDestroy() => disabled.OnNext(default);
    }

    internal sealed class ObservableTriggerEnterTrigger : ObservableTrigger
    {
        private readonly Subject<Collider> entered = new Subject<Collider>();

        public IObservable<Collider> Entered => entered;

        private void OnTriggerEnter(Collider other) => entered.OnNext(other);

        private void OnDestroy() => entered.OnCompleted();
    }

    internal sealed class ObservablePointerDownTrigger : ObservableTrigger, IPointerDownHandler
    {
        private readonly Subject<PointerEventData> pressed = new Subject<PointerEventData>();

        public IObservable<PointerEventData> Pressed => pressed;

        public void OnPointerDown(PointerEventData eventData) => pressed.OnNext(eventData);

        private void OnDestroy() => pressed.OnCompleted();
    }
}
