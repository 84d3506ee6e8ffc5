/*
 * The kinds of pointer event GenericMouseEvent raises. Callers spell some events in several ways;
 * those names share one value so every caller hears the event.
 */
namespace SelbeRio.Events
{
    public enum MouseEventType
    {
        // Button pressed over the object.
        DOWN,
        MOUSE_DOWN = DOWN,
        MouseDown = DOWN,
        ON_DOWN = DOWN,
        MOUSE_PRESS = DOWN,

        // Button released after a press on the object.
        MOUSE_UP,

        // Pressed and released over the same object.
        CLICK,
        MOUSE_CLICK = CLICK,
        MOUSE_CLICKED = CLICK,
        LEFT_CLICK = CLICK,

        DOUBLE_CLICK,

        // Pointer moves: raised only while MouseEventProccessor.captureMouseMouveEvents is on.
        ENTER,
        OVER,
        EXIT
    }
}
