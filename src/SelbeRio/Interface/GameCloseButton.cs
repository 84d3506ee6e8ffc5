/*
 * Close button for a game scene. A click steps the current chapter back to the last real action
 * and dispatches navigation back to the chapter screen.
 */
using SelbeRio.Events;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRio.Interface
{
public class GameCloseButton : MonoBehaviour
{
     /// <summary>
     /// Cleared on the first accepted exit, so later clicks on this instance do nothing.
     /// </summary>
     protected bool canExit = true;

     public void Start()
     {
             gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent+=handleCloseGame;
     }

     protected void handleCloseGame(GameObject target,MouseEventType type)
     {
         if(type == MouseEventType.CLICK)
         {
             doExit();
         }
     }

     protected virtual void doExit()
     {
             if(canExit)
             {
                  // While a level is loading, the click is ignored and canExit stays true, so a
                  // later click can try again.
                  if(Navigator.getInstance().isLoading)
                  {
                      return;
                  }
                  canExit = false;

                  // Steps back at least once, then past any NONE entries. Example: at index 5 with
                  // action 4 of type NONE, the index ends at 3.
                  ActionList.currentChapter.currentIndex--;

                  while(ActionList.currentChapter.CurrentAction.type == ActionType.NONE)
                  {
                      ActionList.currentChapter.currentIndex--;
                  }

                  NavigationEventParams navParam = new NavigationEventParams(NavigationEventParams.EventType.START,NavigationEventParams.NavigationTargetType.CAPITOL,string.Empty);
                  NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(navParam);
             }
     }

     protected void Update()
     {
     }
}
}
