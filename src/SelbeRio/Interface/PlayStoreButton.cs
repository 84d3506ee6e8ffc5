/*
 * Opens the publisher's developer page on the Google Play store when the object this sits on is
 * clicked, through a MouseEventSystem handler.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRio.Events;
namespace SelbeRio.Interface
{
    public class PlayStoreButton : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += playButtonPress;
        }

        void playButtonPress(GameObject target ,MouseEventType type){
            // Enter and exit events are ignored; only a click opens the page.
            if (type == MouseEventType.CLICK)
            {
                Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Publisher");
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
