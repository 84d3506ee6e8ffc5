/*
 * Sets up a chapter button so owned content opens and unowned content asks for a purchase.
 * Ownership comes from MainInterface.ownsGame, but objects named "cap1" and "intro" are always
 * open. Buttons with sprite children use MouseEventSystem clicks and grey their sprites when
 * locked; other buttons use the UI Button's onClick. Opening a chapter parses its number from the
 * object name and navigates to the chapter screen. "intro" instead configures the intro movie and
 * navigates to the movie screen.
 */
using UnityEngine;
using SelbeRio.Sound;
using UnityEngine.UI;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Events;
using SelbeRio.Events;

namespace SelbeRio.Interface
{
    public class CapButton : InterfaceButton
    {
        private MouseEventSystem mouseEventSystem;
        public bool isIntroOffline;

        void Start()
        {
            SpriteRenderer[] childs = GetComponentsInChildren<SpriteRenderer>();
            if (childs.Length > 0)
            {
                if (MainInterface.ownsGame || this.gameObject.name == "cap1" || this.gameObject.name == "intro")
                {
                    mouseEventSystem = this.gameObject.GetOrAddComponent<MouseEventSystem>();
                    MouseEventProccessor.Instance.captureMouseMouveEvents = true;
                    mouseEventSystem.MouseEvent += HandleMouseEvent;
                }
                else
                {
                    foreach (SpriteRenderer child in childs)
                    {
                        child.gameObject.AddComponent<_2dxFX_GrayScale>();
                    }
                    mouseEventSystem = this.gameObject.GetOrAddComponent<MouseEventSystem>();
                    MouseEventProccessor.Instance.captureMouseMouveEvents = true;
                    mouseEventSystem.MouseEvent += showBuyBox;
                }
            }
            else
            {
                if (MainInterface.ownsGame || this.gameObject.name == "cap1" || this.gameObject.name == "intro")
                {
                    this.GetComponent<Button>().onClick.AddListener(openCap);
                }
                else
                {
                    this.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The UI Button path has no source object, so null is passed as the
                        // target. The CLICK type lets the call pass the check in showBuyBox.
                        showBuyBox(null, MouseEventType.CLICK);
                    });
                }
            }
        }

        void showBuyBox(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                FindObjectOfType<MainInterface>().showBuyBox(target, type);
            }
        }

        void HandleMouseEvent(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                openCap();
            }
        }

        private void openCap()
        {
            if (this.name != "intro")
            {
                // The name must be "cap" followed by a 1-based number; for example, "cap3" gives
                // index 2. Any other name makes int.Parse throw.
                ActionList.currentChapterIndex = int.Parse(this.gameObject.name.Replace("cap", string.Empty)) - 1;
                ActionList.currentChapter.Reset();
                NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.CAPITOL, string.Empty));
            }
            else
            {
                // The intro movie is registered before navigation starts, so the movie screen
                // finds it configured when it opens.
                MovieConfig.Create("intro.mp4", "Interface", "Interface", true, true, false, false, false, MovieConfig.MovieType.NORMAL, false);

                NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, string.Empty));
            }
        }
    }
}
