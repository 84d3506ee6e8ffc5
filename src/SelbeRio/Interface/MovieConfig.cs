/*
 * Passes one movie request from the code that starts a movie to the code that plays it. Create
 * builds a config and stores it in a single static slot, replacing any request not yet read.
 * Consume returns it and empties the slot, so each request is read once. Exists checks for a
 * request without consuming it.
 */
using SelbeRio.Interface.Navigation;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelbeRio.Interface
{
    public class MovieConfig
    {
        public enum MovieType
        {
            NORMAL = 0,
            STREAMING_ASSETS = 1
        }

        public string targetMovie = string.Empty;
        public string targetScene;
        public string prevScene;
        public bool skipable = true;
        public bool showRestartAndContinue;
        public bool useLoadingScreen;
        public bool useActionListForNavigation;
        public bool showControlUI;
        public MovieType type;
        public bool hideBackButton;

        /// <summary>
        /// Private, so configs are only made through Create.
        /// </summary>
        private MovieConfig() { }
        private static MovieConfig lastInstance = null;

        /// <summary>
        /// Callers pass these arguments by position, so their order matters. For example,
        /// MainGameScript's call fills targetScene through useActionListForNavigation in exactly
        /// this order.
        /// </summary>
        public static void Create(string targetMovie,string targetScene = "",string prevScene="", bool skipable = true, bool useLoadingScreen = false , bool showControlUI = false, bool showRestartAndContinue =false, bool useActionListForNavigation = false,MovieType type = MovieType.NORMAL, bool hideBackButton = false)
        {
            lastInstance = new MovieConfig();
            lastInstance.targetMovie = targetMovie;
            lastInstance.targetScene = targetScene;
            lastInstance.prevScene = prevScene;
            lastInstance.useLoadingScreen = useLoadingScreen;
            lastInstance.skipable = skipable;
            lastInstance.showControlUI = showControlUI;
            lastInstance.showRestartAndContinue = showRestartAndContinue;
            lastInstance.useActionListForNavigation = useActionListForNavigation;
            lastInstance.type = type;
            lastInstance.hideBackButton = hideBackButton;
        }


        public static MovieConfig Consume()
        {
            // Returns null when nothing is pending or the request was already consumed.
            MovieConfig instance = lastInstance;
            lastInstance = null;
            return instance;
        }

        public static bool Exists()
        {
            return lastInstance != null;
        }
      
    }
}
