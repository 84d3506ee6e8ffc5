/*
 * Close button that quits the application on click. CloseApp is public and static, and it kills
 * the process instead when the app was launched with -useForceClose.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.Video;
using System;


namespace SelbeRio.Interface
{
public class InterfaceCloseButton : InterfaceButton
{

        public SpriteRenderer spriteRenderer;

        MouseEventSystem mouseEventSystem;

        /// <summary>
        /// Subscribes this class's own click handler. It is a separate private method from the
        /// hover handler that InterfaceButton.Awake may also attach.
        /// </summary>
        void Start()
        {
            mouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
            MouseEventProccessor.Instance.captureMouseMouveEvents = true;
            mouseEventSystem.MouseEvent+=HandleMouseEvent;
        }



        private void HandleMouseEvent(GameObject target,MouseEventType type)
        {
             if(type == MouseEventType.CLICK)
             {
                 CloseApp();
             }
        }

        public static void CloseApp()
        {
             Debug.Log("Closing app!");

                    String[] args = System.Environment.GetCommandLineArgs();

                    System.Collections.Generic.List<string> argList = new System.Collections.Generic.List<string>(args);

                    // The flag must match a whole argument exactly. Kill ends the process at once,
                    // skipping Unity's normal quit sequence.
                    if(argList.Contains("-useForceClose"))
                    {
                       Debug.Log("Using force close exit method return value should be -1!");
                       System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }else
                    {
                       Application.Quit();
                    }
        }

        void Update(){

        }

}
}
