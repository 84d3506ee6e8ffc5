/*
 * Hub for navigation requests. Every dispatched START event is handed to the Navigator, which turns
 * it into a scene load. reset drops the instance when a scene's NavigationEventManager goes away.
 */
using SelbeRio.Interface.Navigation;

namespace SelbeRio.Interface.Events
{
    public class NavigationEventSystem
    {
        private static NavigationEventSystem instance;

        public static NavigationEventSystem getInstance()
        {
            if (instance == null)
            {
                instance = new NavigationEventSystem();
            }
            return instance;
        }

        public static void reset()
        {
            instance = null;
        }

        public void dispatchNavivigationStartEvent(NavigationEventParams navParams)
        {
            Navigator.getInstance().Navigate(navParams);
        }
    }
}
