/*
 * Modal message box with YES/NO or OK buttons. Callers use Activate(type, message, seconds), which
 * turns off mouse capture, stores the state and shows the box. YES_NO_TIMEOUT counts down once a
 * second in the text and answers NO at zero. A button press or timeout raises
 * MessageBoxButtonPressed one frame later, then restores mouse capture and hides the box.
 * Subscribers are cleared on every Activate, so callers subscribe after calling it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using SelbeRio.Data;
using SelbeRio.Interface.UI;

namespace SelbeRio.Interface.UI
{
    public class MessageBox : InterfaceCanvasElement
    {
        /// <summary>
        /// Replaced by the remaining seconds: "Closing in %T%" with 10 seconds shows "Closing in
        /// 10".
        /// </summary>
        public const string TIMER_MARKER = "%T%";
        public Button yesButton;
        public Button noButton;
        public Button okButton;

        public Text textField;

        public enum MessageBoxButton
        {
            YES, NO, OK
        }
        public enum MessageBoxType
        {
            YES_NO_TIMEOUT, YES_NO, OK
        }

        [ReadOnly]
        public MessageBoxType currentType;
        [ReadOnly]
        public string currentMessage;
        [ReadOnly]
        public int currentTime;

        /// <summary>
        /// Makes sure button listeners are added only once, however often the box is shown.
        /// </summary>
        private bool initDone = false;

        public event MessageBoxButtonDeleage MessageBoxButtonPressed;



        public delegate void MessageBoxButtonDeleage(MessageBoxButton pressed);



        private void Init()
        {
            if (initDone)
                return;
            initDone = true;

            yesButton.onClick.AddListener(delegate
            {
                dispatchPressed(MessageBoxButton.YES);
            });
            noButton.onClick.AddListener(delegate
            {
                dispatchPressed(MessageBoxButton.NO);
            });
            okButton.onClick.AddListener(delegate
            {
                dispatchPressed(MessageBoxButton.OK);
            });
        }

        public override void Activate()
        {
            Init();
            // Clearing subscribers means only listeners added after this call hear the answer.
            MessageBoxButtonPressed = null;
            gameObject.SetActive(true);


            if (currentType == MessageBoxType.YES_NO || currentType == MessageBoxType.YES_NO_TIMEOUT)
            {
                yesButton.gameObject.SetActive(true);
                noButton.gameObject.SetActive(true);
                okButton.gameObject.SetActive(false);
            }
            else
            {
                yesButton.gameObject.SetActive(false);
                noButton.gameObject.SetActive(false);
                okButton.gameObject.SetActive(true);
            }
            textField.text = currentMessage;

            // The full count is shown at once; decreaseTime first runs after 1 s and then every
            // second.
            if (currentType == MessageBoxType.YES_NO_TIMEOUT)
            {
                textField.text = currentMessage.Replace(TIMER_MARKER, currentTime.ToString());
                InvokeRepeating("decreaseTime", 1, 1);
            }

        }

        private void decreaseTime()
        {
            // Starting at 3, the text shows 2, 1, then 0, and 0 sends NO.
            currentTime--;
            textField.text = currentMessage.Replace(TIMER_MARKER, currentTime.ToString());

            if (currentTime == 0)
            {
                dispatchPressed(MessageBoxButton.NO);
            }
        }

        private void dispatchPressed(MessageBoxButton button)
        {
            //to prevent the evens from passing through to underlying buttons
            StartCoroutine(delayedDispatchPressed(button));

            // CancelInvoke stops the countdown, so a timeout cannot send a second answer after a
            // press.
            CancelInvoke();
        }

        IEnumerator delayedDispatchPressed(MessageBoxButton button)
        {
            yield return 0;
            if (MessageBoxButtonPressed != null)
                MessageBoxButtonPressed(button);
            // Capture is restored after listeners run and before the box hides.
            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = true;
            gameObject.SetActive(false);
        }

        public void Activate(MessageBoxType type, string message, int seconds = 0)
        {
            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = false;
            currentType = type;
            currentMessage = message;
            currentTime = seconds;
            Activate();
        }

        public override void closeMe()
        {
            // The box closes only through a button or a timeout.
            Debug.LogWarning("Messagebox cannot be force closed!");
        }
    }
}
