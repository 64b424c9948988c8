// Stand-in for Unity's UI (uGUI), its pointer events and UnityEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>For the host: a listener saved with the scene, as the inspector sets it.</summary>
        public void AddPersistentListener(UnityAction call) => persistentCalls.Add(new PersistentCall { Call = call });

        public int GetPersistentEventCount() => persistentCalls.Count;

        public void SetPersistentListenerState(int eventIndex, UnityEventCallState state) => persistentCalls[eventIndex].State = state;

        /// <summary>Persistent calls run first, those switched off or aimed at a destroyed object are skipped.</summary>
        protected void InvokePersistent()
        {
            foreach (var persistent in persistentCalls.ToArray())
            {
                if (persistent.State != UnityEventCallState.Off && !(persistent.Call.Target is Object target && !target))
                {
                    persistent.Call();
                }
            }
        }

        private class PersistentCall
        {
            public UnityAction Call;
            public UnityEventCallState State = UnityEventCallState.RuntimeOnly;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>For the host: delivers a pointer event to the handlers on a UI object, as the event system does.</summary>
    public static class ExecuteEvents
    {
        public static void PointerDown(GameObject target) =>
            Deliver<IPointerDownHandler>(target, handler => handler.OnPointerDown(new PointerEventData { position = Input.mousePosition }));

        public static void PointerClick(GameObject target) =>
            Deliver<IPointerClickHandler>(target, handler => handler.OnPointerClick(new PointerEventData { position = Input.mousePosition }));

        private static void Deliver<T>(GameObject target, Action<T> send)
        {
            foreach (var handler in target.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled))
            {
                EngineLoop.Call(() => send(handler));
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        private float fill = 1;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>A click counts only on an active, enabled and interactable button.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores clicks made with any button but the left one. This
            // stub's PointerEventData has no button, so every click on an active, interactable
            // button counts.
            if (IsActive() && interactable)
            {
                onClick.Invoke();
            }
        }

        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }

    /// <summary>
    /// ScrollRect has no members here, whereas Unity's scrolls its content by dragging.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>Layout is immediate here, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }
}
