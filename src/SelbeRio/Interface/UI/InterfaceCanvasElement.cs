/*
 * Base for UI panels: subclasses provide Activate and closeMe and call dispatchClosed to notify
 * ElementClosed listeners. Awake caches the Canvas on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace SelbeRio.Interface.UI
{
    public abstract class InterfaceCanvasElement : MonoBehaviour
    {


        public event UnityAction<InterfaceCanvasElement> ElementClosed;

        protected Canvas canvas;

        public abstract void Activate();
        public abstract void closeMe();

        protected virtual void Awake()
        {
            // canvas is null when the object has no Canvas component.
            canvas = GetComponent<Canvas>();
        }

        protected virtual void dispatchClosed()
        {
            if (ElementClosed != null)
                ElementClosed.Invoke(this);
        }


    }
}
