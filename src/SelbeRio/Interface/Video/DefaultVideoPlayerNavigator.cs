using SelbeRio.Interface.InterfacePlayList;
using UnityEngine;
using UnityEngine.SceneManagement;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Events;

namespace SelbeRio.Interface.Video
{
    /// <summary>
    /// Decides where to go after a video's continue, restart, skip, back or end, using either the
    /// current ActionList chapter or the scene names in config. loadScene loads directly or through
    /// the Navigator's loading path, depending on useLoadingScreen.
    /// </summary>
    public class DefaultVideoPlayerNavigator : VideoPlayerNavigator
    {
        public DefaultVideoPlayerNavigator()
        {
        }

        public override void doContinue()
        {
            videoDone();
        }

        public override void doRestart()
        {
            // Without a previous scene, restart steps the chapter index back one and processes
            // that action again; otherwise Navigator loads prevScene.
            if ( string.IsNullOrEmpty(config.prevScene))
            {
                ActionList.currentChapter.currentIndex--;
                ActionList.currentChapter.ProccessAction(false);
            }
            else
            {
                Navigator.getInstance().LoadLevel(config.prevScene);
            }
        }

        public override void doSkip()
        {
            if ( !config.useActionListForNavigation)
            {
                // Skip always uses Navigator, whatever useLoadingScreen is set to.
                Navigator.getInstance().LoadLevel(config.targetScene);
            } 
            else
            {
                ActionList.currentChapter.ProccessAction(true);
            }
        }

        public override  void goBack ()
        {
            if ( config.useActionListForNavigation )
            {
                // Back in action-list mode raises a START navigation event targeting the chapter
                // level, with an empty name.
                NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.CAPITOL, string.Empty) );
            }
            else
            {
                this.loadScene(config.prevScene);
            }
        }

        public override void loadScene(string levelName)
        {
            // Without a loading screen, the scene loads asynchronously straight through
            // SceneManager.
            if (!config.useLoadingScreen)
            {
                SceneManager.LoadSceneAsync(levelName);
            }
            else
            {
                Navigator.getInstance().LoadLevel(levelName);
            }
        }

        public override void videoDone ()
        {
            if ( ! config.useActionListForNavigation )
            {
                this.loadScene(config.targetScene);
            }
            else
            {
                // Advances only when there is no chapter, the current action is not a SCENE, or it
                // is a NONE_BLOCKING_OUTRO; a blocking SCENE action does nothing here.
                if (ActionList.currentChapter == null || ActionList.currentChapter.CurrentAction.type != ActionType.SCENE || ActionList.currentChapter.CurrentAction.subType == ActionSubType.NONE_BLOCKING_OUTRO)
                {
                    if (ActionList.currentChapter != null)
                    {
                        ActionList.currentChapter.ProccessAction(true);
                    } 
                    else
                    {
                        // With no current chapter, navigation falls back to config.targetScene.
                        this.loadScene(config.targetScene);
                    }
                }
            }
        }

    }
}
