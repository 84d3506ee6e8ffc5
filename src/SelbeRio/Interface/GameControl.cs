/*
 * End-of-game controls. Continue loads the chapter interface scene, and restart reloads the game
 * scene built from the static indices. Both first mark the current navigation target as CAPITOL.
 */
using UnityEngine;
using SelbeRio.Events;

namespace SelbeRio.Interface{
public class GameControl : MonoBehaviour
{
    public GameObject continueButton;
    public GameObject restartButton;

    /// <summary>
    /// These indices name the restart scene. With lastOutroCapIndex 2 and lastOutroGameIndex 3,
    /// restart loads cap2game3. Both start at 0.
    /// </summary>
    public static int lastOutroGameIndex = 0;
    public static int lastOutroCapIndex = 0;

    public void Awake()
    {
        continueButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += doContinueClick;
        restartButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += doRestartClick;
    }

    void doContinueClick(GameObject target,MouseEventType type)
    {
        if(type == MouseEventType.CLICK)
        {
           Navigation.Navigator.getInstance().currentNavParam.targetType = Events.NavigationEventParams.NavigationTargetType.CAPITOL;
           Navigation.Navigator.getInstance().LoadLevel("Interface_Capitol");
        }
    }

    void doRestartClick(GameObject target,MouseEventType type)
    {
        if(type == MouseEventType.CLICK)
        {
           Navigation.Navigator.getInstance().currentNavParam.targetType = Events.NavigationEventParams.NavigationTargetType.CAPITOL;
           Navigation.Navigator.getInstance().LoadLevel("cap"+lastOutroCapIndex+"game"+lastOutroGameIndex);
        }
    }
}
}
