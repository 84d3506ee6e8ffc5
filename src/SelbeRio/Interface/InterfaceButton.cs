/*
 * Hover feedback for sprite-based buttons. Entering switches to the hand cursor and over sprite,
 * and exiting restores the default cursor and normal sprite. Objects that carry a UI Image get no
 * handler at all.
 */
using System;
using UnityEngine;
using SelbeRio.Events;

namespace SelbeRio.Interface
{
public class InterfaceButton : MonoBehaviour{

        [NonSerialized]
        MouseEventSystem mEventSystem;

        SpriteRenderer sRenderer;

        public Texture2D handCursor;

        public Sprite normalState;
        public Sprite overState;

        protected void  Awake()
        {
             if(gameObject.GetComponent<UnityEngine.UI.Image>()==null)
             {
                   sRenderer = GetComponent<SpriteRenderer>();
                   mEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
                   // ENTER and EXIT events depend on move capture being switched on in the shared
                   // processor.
                   MouseEventProccessor.Instance.captureMouseMouveEvents = true;
                   mEventSystem.MouseEvent+=HandleMouseEvent;
             }
        }



        private void HandleMouseEvent(GameObject target,MouseEventType type)
        {
            if(type == MouseEventType.ENTER)
            {
              if (handCursor != null)
              {
                  Cursor.SetCursor(handCursor, new Vector2(36, 0), CursorMode.Auto);
              }

              // The cursor changes before this check, so a button without a SpriteRenderer still
              // shows the hand cursor.
              if(sRenderer == null)
                 return;

              if(overState!=null)
              	sRenderer.sprite = overState;

            }

            if(type == MouseEventType.EXIT)
            {
              // Exit always resets to the system cursor, even when no hand cursor was set.
              Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

              if(sRenderer == null)
                 return;

              if(normalState!=null)
              	sRenderer.sprite = normalState;
            }
        }
}
}
