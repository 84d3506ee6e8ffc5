/*
 * Runs the chapter screen. It activates the chapter object chosen by
 * ActionList.currentChapterIndex, registers that chapter's Element children as lessons or games,
 * and highlights one of them with the indicator. At start the highlighted element follows the
 * chapter's current action, and a click changes it. A double click or the play button hands the
 * selection to the current chapter to run. Assigning ActiveELement always moves the indicator, so
 * every selection goes through that property.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Visual;

namespace SelbeRio.Interface.CapitolInterface
{
    public class CapitolInterface : MonoBehaviour
    {
        public GameObject backButton;
        public Indicator indicator;
        public GameObject playButton;
        public GameObject[] capitols;
        private Element _activeElement;
        public bool skipNoneVisual;
        public AudioClip[] capitolInterfaceSounds;
        public Element ActiveELement
        {
            get
            {
                return _activeElement;
            }
            set
            {
                _activeElement = value;
                JumpTo();
            }
        }

        List<Element> lessonElements = new List<Element>();
        List<Element> gameElements = new List<Element>();

        void Start()
        {
			GameObject targetCap;

			// In the editor, an unset index of -1 falls back to the first chapter. Elsewhere the
			// index must already be valid for capitols.
			if(ActionList.currentChapterIndex == -1 && Application.isEditor)
			{
				targetCap = capitols[0];
			}
			else
			{
				targetCap = capitols[ActionList.currentChapterIndex];
			}		

            targetCap.SetActive(true);

            // Only direct children that carry an Element are registered, and any type other than
            // GAME counts as a lesson.
            foreach (Transform child in targetCap.transform)
            {
                Element e = child.gameObject.GetComponent<Element>();
                if (e != null)
                {
                    if (e.type == CapElementType.GAME)
                    {
                        gameElements.Add(e);
                    }
                    else
                    {
                        lessonElements.Add(e);
                    }
                    
                    var mouseSystem = e.gameObject.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>();
                    // Double clicks are enabled so doElementClick can start an element directly.
                    mouseSystem.hasDoubleClick = true;
                    mouseSystem.MouseEvent += doElementClick;
                }
            }

            Sound.SoundManager.getInstance().addSounds(capitolInterfaceSounds,Sound.SoundManager.getInstance().getLayerByName("VOICE"));

            SelectActive();

            backButton.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>().MouseEvent += handleGoBack;
            playButton.GetOrAddComponent<SelbeRio.Events.MouseEventSystem>().MouseEvent += handlePlay;
        }

        private void SelectActive()
        {
            // If there is no current action, the action before currentIndex is used. If neither
            // exists, the first lesson is selected, so the chapter must contain at least one
            // lesson.
            InterfaceAction action = ActionList.currentChapter.CurrentAction;
            if (action == null) {
                action = ActionList.currentChapter.getActionAt(ActionList.currentChapter.currentIndex - 1);
            }

            if (action == null) {
                ActiveELement = lessonElements[0];
                return;
            }

            // Non-visual actions are skipped by advancing the chapter. If NextAction returns
            // false, the method returns without selecting any element.
            if (action.subType == ActionSubType.NON_VISUAL && skipNoneVisual)
            {
                bool result = false;
                while (action.subType == ActionSubType.NON_VISUAL && !result)
                {
                    result = !ActionList.currentChapter.NextAction();
                    if (!result)
                    {
                        action = ActionList.currentChapter.CurrentAction;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Lessons are searched before games. The first element whose ID and type match the
            // action's parsed name is selected; if none matches, the selection is left unchanged.
            foreach (Element e in lessonElements)
            {
                if (e.isSameElementMetadata(action.parseName()))
                {
                    ActiveELement = e;
                    return;
                }
            }

            foreach(Element e in gameElements)
            {
                if (e.isSameElementMetadata(action.parseName()))
                {
                    ActiveELement = e;
                    return;
                }
            }

        }

        private void handleGoBack(GameObject target, SelbeRio.Events.MouseEventType type)
        {
            if (type == SelbeRio.Events.MouseEventType.CLICK)
            {
                Navigator.getInstance().LoadLevel("Interface");
            }
        }

        protected virtual void handlePlay(GameObject target, SelbeRio.Events.MouseEventType type)
        {
            if (type == SelbeRio.Events.MouseEventType.CLICK)
            {
                // The chapter is pointed at the selected element before processing, so the
                // highlighted element is the one that runs.
                ActionList.currentChapter.setCurrentActionFromElement(ActiveELement);
                ActionList.currentChapter.ProccessAction(false);
            }
        }

        private void doElementClick(GameObject targetObject, SelbeRio.Events.MouseEventType type)
        {
            if (type == SelbeRio.Events.MouseEventType.CLICK)
            {
                ActiveELement = targetObject.GetComponent<Element>();
            }

            // handlePlay ignores the target and plays ActiveELement, so a double click runs
            // whatever is currently selected.
            if(type == SelbeRio.Events.MouseEventType.DOUBLE_CLICK)
            {
                handlePlay(targetObject, SelbeRio.Events.MouseEventType.CLICK);
            }
        }

        private void JumpTo()
        {
            // Moves the indicator onto the element and lets it choose its look for the element's
            // type.
            indicator.gameObject.transform.position = ActiveELement.gameObject.transform.position;
            indicator.UpdateIndicator(ActiveELement);
        }

        void Update()
        {
                
        }

        
    }
}
