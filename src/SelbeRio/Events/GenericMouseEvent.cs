/*
 * A per-object source of mouse events: MouseEventProccessor hands it the events of its 2D collider
 * and it raises MouseEvent with its target, the T component on the same GameObject (the GameObject
 * itself when T is GameObject). DOUBLE_CLICK is raised only when hasDoubleClick is set.
 */
using UnityEngine;

namespace SelbeRio.Events
{
    public class GenericMouseEvent<T> : MonoBehaviour, IMouseEventReceiver
    {
        public delegate void MouseDelegate(T target, MouseEventType type);

        public event MouseDelegate MouseEvent;

        public bool hasDoubleClick = false;

        void OnEnable()
        {
            // Makes sure the processor exists to route the input.
            MouseEventProccessor processor = MouseEventProccessor.Instance;
        }

        void IMouseEventReceiver.dispatch(MouseEventType type)
        {
            if (type == MouseEventType.DOUBLE_CLICK && !hasDoubleClick)
            {
                return;
            }
            if (MouseEvent != null)
            {
                T target = typeof(T) == typeof(GameObject) ? (T)(object)gameObject : GetComponent<T>();
                MouseEvent(target, type);
            }
        }
    }
}
