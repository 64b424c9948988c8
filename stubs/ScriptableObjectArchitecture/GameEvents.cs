// Stand-in for ScriptableObject-Architecture's game events, as this project modified them: a GameEvent is also a UniRx stream.
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace ScriptableObjectArchitecture
{
    /// <summary>An event asset. Raise calls each listener in the order added; what a listener throws reaches the caller.</summary>
    public class GameEventBase : ScriptableObject
    {
        private readonly List<Action> listeners = new List<Action>();

        /// <summary>Listeners added or removed by a listener take effect from the next Raise.</summary>
        public virtual void Raise()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }

        public void AddListener(Action action) => listeners.Add(action);

        public void RemoveListener(Action action) => listeners.Remove(action);
    }

    /// <summary>Each Raise reaches the listeners and then the stream's subscribers.</summary>
    public class GameEvent : GameEventBase, IObservable<Unit>
    {
        private readonly Subject<Unit> raised = new Subject<Unit>();

        public override void Raise()
        {
            base.Raise();
            raised.OnNext(default);
        }

        public IDisposable Subscribe(IObserver<Unit> observer) => raised.Subscribe(observer);
    }

    /// <summary>An event that carries a number; its listeners take none, so Raise(value) calls them as Raise() does.</summary>
    public class IntGameEvent : GameEventBase
    {
        public void Raise(int value) => Raise();
    }
}
