/*
 * Payload for navigation events: whether navigation starts or completes, which kind of target it
 * heads to, and an optional target name that defaults to an empty string.
 */
using UnityEngine;


namespace SelbeRio.Interface.Events
{
public class NavigationEventParams
{
      public enum EventType{START,COMPLETE};
      public enum NavigationTargetType{CAPITOL,GAME, GAME_DIFICULTY, MOVIE, MAIN};

      public EventType type;
      public string navigationTarget;
      public NavigationTargetType targetType;

      public NavigationEventParams(EventType type,NavigationTargetType targetType,string navigationTarget = "")
      {
            this.type = type;
            this.navigationTarget = navigationTarget;
            this.targetType = targetType;
      }
}
}
