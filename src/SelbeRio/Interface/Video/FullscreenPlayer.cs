/*
 * The movie player of the video player scene. It takes the pending MovieConfig, plays its movie
 * full screen and hands the end of the movie and its buttons (continue, restart, skip, back) to a
 * DefaultVideoPlayerNavigator. Skip is shown for skipable movies, restart and continue when the
 * config asks for them, back unless hidden. In debug builds the movie ends at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace SelbeRio.Interface.Video
{
    public class FullscreenPlayer : MonoBehaviour
    {
        public static bool isDebug = false;

        public Button continueButton;
        public Button restartButton;
        public Button skipButton;
        public Button backButton;

        private VideoPlayerNavigator navigator = new DefaultVideoPlayerNavigator();
        private VideoPlayer player;

        void Start()
        {
            player = gameObject.GetOrAddComponent<VideoPlayer>();
            player.loopPointReached += MovieEnded;
            if (continueButton != null) continueButton.onClick.AddListener(navigator.doContinue);
            if (restartButton != null) restartButton.onClick.AddListener(navigator.doRestart);
            if (skipButton != null) skipButton.onClick.AddListener(navigator.doSkip);
            if (backButton != null) backButton.onClick.AddListener(navigator.goBack);
            GetConfig();
        }

        /// <summary>
        /// Plays the pending MovieConfig's movie; nothing happens when no movie is pending.
        /// </summary>
        public void GetConfig()
        {
            MovieConfig config = MovieConfig.Consume();
            if (config == null)
            {
                Debug.LogWarning("No movie to play");
                return;
            }
            navigator.config = config;
            SetVisible(skipButton, config.skipable);
            SetVisible(restartButton, false);
            SetVisible(continueButton, false);
            SetVisible(backButton, !config.hideBackButton);

            player.url = config.type == MovieConfig.MovieType.STREAMING_ASSETS
                ? System.IO.Path.Combine(Application.streamingAssetsPath, config.targetMovie)
                : config.targetMovie;
            player.Play();
            if (isDebug)
            {
                player.Stop();
                MovieEnded(player);
            }
        }

        private void MovieEnded(VideoPlayer source)
        {
            if (navigator.config.showRestartAndContinue)
            {
                SetVisible(restartButton, true);
                SetVisible(continueButton, true);
                return;
            }
            navigator.videoDone();
        }

        private static void SetVisible(Button button, bool visible)
        {
            if (button != null)
            {
                button.gameObject.SetActive(visible);
            }
        }
    }
}
