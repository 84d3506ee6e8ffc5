/*
 * Speaks an object's name while the pointer is over it. On hover it plays the VOICE-layer clip
 * named like the GameObject, and it stops that clip when the pointer leaves. Objects with a UI
 * Button get EventTrigger enter and exit entries; other objects use MouseEventSystem enter and
 * exit events.
 */
using SelbeRio.Events;
using SelbeRio.Interface.Data;
using SelbeRio.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace SelbeRio.Interface
{
    public class NameSayer : MonoBehaviour {
        /// <summary>
        /// 0 for objects without a Button, which are handled through MouseEventSystem; 1 for
        /// Buttons, which are handled through EventTrigger.
        /// </summary>
        private int type;

        AudibleSound playingSound = null;
        SoundManager sManager;

        void Start()
        {
            sManager = SoundManager.getInstance();
            // Every NameSayer reapplies the saved voice volume to the VOICE layer when it starts.
            sManager.getLayerByName("VOICE").Volume = SaveDataManager.getInstance().voiceVolume;

            if (GetComponent<Button>() == null)
            {
                //allways take mouse events
                type = 0;
            }
            else
            {
                type = 1;
            }
            if (type == 0)
            {//normal 3d objects
                gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += HandleMouseEvent;
                // Turns on move-event capture in the shared processor; nothing here turns it off
                // again.
                MouseEventProccessor.Instance.captureMouseMouveEvents = true;

            }
            else
            {
                EventTrigger.Entry enterEntry = new EventTrigger.Entry();
                enterEntry.eventID = EventTriggerType.PointerEnter;
                EventTrigger.TriggerEvent enterCallback = new EventTrigger.TriggerEvent();
                enterEntry.callback = enterCallback;

                EventTrigger.Entry exitEntry = new EventTrigger.Entry();
                exitEntry.eventID = EventTriggerType.PointerExit;
                EventTrigger.TriggerEvent exitCallback = new EventTrigger.TriggerEvent();
                exitEntry.callback = exitCallback;

                gameObject.GetOrAddComponent<EventTrigger>().triggers.Add(enterEntry);
                gameObject.GetOrAddComponent<EventTrigger>().triggers.Add(exitEntry);
                // Listeners are attached to the two entries just added.
                enterCallback.AddListener(mouseEnter);
                exitCallback.AddListener(mouseExit);

            }

        }

        void HandleMouseEvent(GameObject target, MouseEventType eventType)
        {
            if (eventType == MouseEventType.ENTER)
            {
                mouseEnter(null);
            }
            if (eventType == MouseEventType.EXIT)
            {
                if (playingSound != null)
                {
                    mouseExit(null);
                }
            }
        }

        public void mouseEnter(BaseEventData data = null)
        {
            try
            {
                // A missing clip or any other failure is swallowed, so objects without a matching
                // clip stay silent on hover.
                playingSound = sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(gameObject.name));
            }
            catch { }

        }

        public void mouseExit(BaseEventData data = null)
        {
            if (playingSound != null)
            {
                playingSound.Stop();
                // Clearing the reference lets HandleMouseEvent skip exit events when nothing is
                // playing.
                playingSound = null;
            }
        }
    }
}
