/*
 * The input pump behind GenericMouseEvent. Each frame it finds, among the 2D colliders under the
 * mouse, the nearest one whose GameObject has mouse event components, and hands them presses,
 * releases, clicks and double clicks, and, while captureMouseMouveEvents is on, enter, over and
 * exit. While captureEvents is off nothing is handed on. Made on first use in each scene, so a
 * scene starts with capture on.
 */
using System.Linq;
using UnityEngine;

namespace SelbeRio.Events
{
    // What MouseEventProccessor hands events to: every GenericMouseEvent<T>.
    internal interface IMouseEventReceiver
    {
        void dispatch(MouseEventType type);
    }

    public class MouseEventProccessor : MonoBehaviour
    {
        // Longest time between two clicks on one object that still makes a double click.
        const float DoubleClickTime = 0.3f;

        static MouseEventProccessor instance;

        public bool captureEvents = true;
        public bool captureMouseMouveEvents = false;

        GameObject overObject;
        GameObject pressedObject;
        GameObject lastClickObject;
        float lastClickTime;

        public static MouseEventProccessor Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("MouseEventProccessor");
                    instance = go.AddComponent<MouseEventProccessor>();
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        void Update()
        {
            if (!captureEvents || Camera.main == null)
            {
                return;
            }

            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject hit = Physics2D.OverlapPointAll(point)
                .Where(c => Receivers(c.gameObject).Length > 0)
                .OrderBy(c => c.transform.position.z)
                .Select(c => c.gameObject)
                .FirstOrDefault();

            if (hit != overObject)
            {
                if (captureMouseMouveEvents && overObject != null)
                {
                    Send(overObject, MouseEventType.EXIT);
                }
                overObject = hit;
                if (captureMouseMouveEvents && hit != null)
                {
                    Send(hit, MouseEventType.ENTER);
                }
            }
            else if (captureMouseMouveEvents && hit != null)
            {
                Send(hit, MouseEventType.OVER);
            }

            if (Input.GetMouseButtonDown(0) && hit != null)
            {
                pressedObject = hit;
                Send(hit, MouseEventType.DOWN);
            }

            if (Input.GetMouseButtonUp(0) && pressedObject != null)
            {
                GameObject pressed = pressedObject;
                pressedObject = null;
                Send(pressed, MouseEventType.MOUSE_UP);
                if (pressed == hit)
                {
                    Send(hit, MouseEventType.CLICK);
                    if (hit == lastClickObject && Time.time - lastClickTime <= DoubleClickTime)
                    {
                        Send(hit, MouseEventType.DOUBLE_CLICK);
                        lastClickObject = null;
                    }
                    else
                    {
                        lastClickObject = hit;
                        lastClickTime = Time.time;
                    }
                }
            }
        }

        static IMouseEventReceiver[] Receivers(GameObject target)
        {
            return target.GetComponents<MonoBehaviour>()
                .Where(b => b.enabled && b is IMouseEventReceiver)
                .Cast<IMouseEventReceiver>()
                .ToArray();
        }

        static void Send(GameObject target, MouseEventType type)
        {
            foreach (IMouseEventReceiver receiver in Receivers(target))
            {
                receiver.dispatch(type);
            }
        }
    }
}
