// Stand-in API (not Unity's) for the start's input: a tap or a drag on a UI object runs its pointer handlers as a touch does through Unity's EventSystem; typing into an input field and ending its edit go as a device's keyboard does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class StandInInput
    {
        // Presses and releases the pointer on the object, as Unity's input module does for a touch:
        // pointer-down goes to the nearest object at or above it that handles it (else the press
        // falls to the nearest click handler), pointer-up goes to the pressed object, and the click
        // goes to the pressed object when it is also the nearest click handler. A Button's onClick
        // runs through its click handler. Nothing happens for an inactive object or one under a
        // CanvasGroup that does not block raycasts. Returns whether a handler ran.
        public static bool Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !BlocksRaycasts(go))
                return false;

            Vector2 screen = go.transform.position;
            PointerEventData data = new PointerEventData();
            data.position = screen;
            data.pressPosition = screen;
            data.m_Target = go;

            bool handled = false;
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (pressed != null)
                handled = true;
            else
                pressed = GetEventHandler<IPointerClickHandler>(go);
            if (pressed == null)
                return handled;

            handled |= Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (pressed == GetEventHandler<IPointerClickHandler>(go))
                handled |= Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            return handled;
        }

        // Types the text on the keyboard of the input field on the object, as a device's keyboard does: a field that is editing
        // (activated by its code, or by a tap) takes it as its text. Returns whether the field took it.
        public static bool Type(GameObject go, string text)
        {
            UnityEngine.UI.InputField field = go != null && go.activeInHierarchy ? go.GetComponent<UnityEngine.UI.InputField>() : null;
            return field != null && field.Type(text);
        }

        // Closes the keyboard of the input field on the object (done, as a device's keyboard is): an editing field ends its edit.
        // Returns whether it was editing.
        public static bool EndEdit(GameObject go)
        {
            UnityEngine.UI.InputField field = go != null ? go.GetComponent<UnityEngine.UI.InputField>() : null;
            return field != null && field.EndEdit();
        }

        // The finger a drag holds down: its data and the objects that took the press and the drag.
        internal static PointerEventData s_Held;
        private static GameObject s_Pressed, s_Dragged;

        // Presses the pointer on the object and moves it by the given screen distance, as a finger drags: pointer-down goes
        // as a tap's does, begin-drag and drag to the nearest object at or above it that handles a drag. The finger stays
        // down over the frames that follow until Release. Returns whether a drag handler ran.
        public static bool Drag(GameObject go, Vector2 move)
        {
            if (go == null || !go.activeInHierarchy || !BlocksRaycasts(go))
                return false;

            Vector2 screen = go.transform.position;
            s_Held = new PointerEventData();
            s_Held.position = screen;
            s_Held.pressPosition = screen;
            s_Held.m_Target = go;
            s_Pressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(s_Held));
            s_Dragged = GetEventHandler<IDragHandler>(go);
            if (s_Dragged == null)
                return false;
            Execute<IBeginDragHandler>(s_Dragged, h => h.OnBeginDrag(s_Held));
            s_Held.position = screen + move;
            return Execute<IDragHandler>(s_Dragged, h => h.OnDrag(s_Held));
        }

        // Lifts the finger a drag holds down: end-drag to the dragged object, pointer-up to the pressed one (no click).
        public static void Release()
        {
            if (s_Dragged != null)
                Execute<IEndDragHandler>(s_Dragged, h => h.OnEndDrag(s_Held));
            if (s_Pressed != null)
                Execute<IPointerUpHandler>(s_Pressed, h => h.OnPointerUp(s_Held));
            s_Held = null;
            s_Pressed = s_Dragged = null;
        }

        // A CanvasGroup with blocksRaycasts off lets touches through to what lies behind; groups above
        // an ignoreParentGroups one do not count.
        private static bool BlocksRaycasts(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled)
                    continue;
                if (!g.blocksRaycasts)
                    return false;
                if (g.ignoreParentGroups)
                    break;
            }
            return true;
        }

        // The handlers of the object's components that are active and enabled.
        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> found = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return found;
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                if (h == null)
                    continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                    continue;
                found.Add(h);
            }
            return found;
        }

        private static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
                call(h);
            return handlers.Count > 0;
        }

        private static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(go);
            if (handler != null)
                Execute(handler, call);
            return handler;
        }
    }
}
