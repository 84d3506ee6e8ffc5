/*
 * Ends a mini-game exactly once. It reads the level number from the active scene's name, stops all
 * sound and sends a gameOver analytics event. It records the state for the debug indicator, and the
 * chapter and level for GameControl's restart. It then queues the chapter's win or lose movie as
 * the pending MovieConfig, announces a movie navigation start, and lets the current chapter's
 * action list continue. A state of 1 picks the win movie; any other value picks the lose movie.
 */
using SelbeRio;
using SelbeRio.Interface;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.UI;
using SelbeRio.Interface.UI.DRM;
using SelbeRio.Sound;
using SelbeRio.Story;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SelbeRio.Common;
using SelbeRio.Interface.Navigation;
namespace SelbeRio.Interface
{
    public class MainGameScript : MonoBehaviour
    {

        /// <summary>
        /// Set by the first die call and never cleared here, so any later call only logs a warning.
        /// </summary>
        protected bool gameIsDead = false;
     
        public virtual void die(int state)
        {
            if (gameIsDead)
            {

                Debug.LogWarning("Cannot call die more than 1 time!!!");
                return;
            }
            gameIsDead = true;
            DebugUtils.DebugBuildGameEndState.lastState = state;
            // For a scene named "cap2game3", removing "cap" gives "2game3" and splitting on "game"
            // gives ["2","3"], so currentLevel is 3. A name without "game", or with a non-numeric
            // part, throws after gameIsDead is already set.
            int currentLevel = int.Parse(SceneManager.GetActiveScene().name.Replace("cap", string.Empty).Split(new string[] { "game" }, StringSplitOptions.None)[1]);
            SoundManager.getInstance().StopAll();
            string evname = "gameOver";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("game", SceneManager.GetActiveScene().name);
            parameters.Add("state", state);
            Analytics.CustomEvent(evname, parameters);
            int chapterIdx = InterfacePlayList.ActionList.currentChapterIndex + 1;
            // currentChapterIndex is zero-based, so chapter index 0, level 3 and state 1 give
            // "c1o3g".
            string targetMovie = "c" + chapterIdx + "o" + currentLevel;
            GameControl.lastOutroCapIndex = chapterIdx;
            GameControl.lastOutroGameIndex = currentLevel;
            if (state == 1)
            {
                targetMovie += "g";
            }
            else
            {
                targetMovie += "b";
            }
            // The arguments in order are: return to "Interface_Capitol", no previous scene,
            // skippable, loading screen, no control UI, restart and continue shown, and navigation
            // through the action list.
            MovieConfig.Create(targetMovie + ".mp4", "Interface_Capitol", string.Empty, true, true, false, true, true);

            NavigationEventParams parms = new NavigationEventParams(NavigationEventParams.EventType.START,
                    NavigationEventParams.NavigationTargetType.MOVIE, string.Empty);
            NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(parms);

            InterfacePlayList.ActionList.currentChapter.ProccessAction(true);   
        }
    }

}
