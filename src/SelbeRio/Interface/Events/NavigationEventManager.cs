/*
 * Scene component that exposes the most recently awakened instance as static Instance and resets
 * NavigationEventSystem when it is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;


namespace SelbeRio.Interface.Events
{
public class NavigationEventManager : MonoBehaviour
{
    
      public static NavigationEventManager Instance;

      void Awake()
      {
          Instance = this;
      }

      void OnDestroy()
      {
          NavigationEventSystem.reset();
      }
}
}
