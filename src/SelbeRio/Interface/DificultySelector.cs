/*
 * DificultySelector adds a MouseEventSystem to each of two buttons. The first valid left click
 * sets SelectedDifficulty to 0 for medieButton or 1 for the other button, then advances the
 * current chapter of the action list.
 */
using UnityEngine;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Events;
using SelbeRio.Interface.Navigation;

namespace SelbeRio.Interface
{
    public class DificultySelector : MonoBehaviour
    {
        public GameObject medieButton;
        public GameObject mareButton;

        public void Start()
        {
            medieButton.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(dificultySelect);
            mareButton.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(dificultySelect);
        }
        bool clicked = false;
        void dificultySelect(GameObject target, MouseEventType type)
        {
            // Ignores any event other than a left click, and any click while the Navigator has a
            // scene pending, i.e. sceneToLoad is not empty.
            if (type != MouseEventType.LEFT_CLICK || Navigator.getInstance().sceneToLoad != string.Empty)
                return;

            // The clicked latch is never reset, so each component instance accepts only one
            // selection.
            if (clicked == true)
                return;
            clicked = true;

            if (target == medieButton)
            {
                DificultyLevel.SelectedDifficulty = 0;
            }
            else
            {
                DificultyLevel.SelectedDifficulty = 1;
            }
            ActionList.currentChapter.ProccessAction(true);
        }
    }
}
