/*
 * Loads scenes for the interface. Navigation events map to scenes: MOVIE to the video player,
 * CAPITOL to the chapter screen, MAIN to the main menu, GAME and GAME_DIFICULTY to the scene their
 * target names. While a load runs, sceneToLoad names it and the loading screen prefab is shown;
 * both are cleared once the scene is loaded.
 */
using System;
using SelbeRio.Interface.Events;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelbeRio.Interface.Navigation
{
    public class Navigator
    {
        private static Navigator instance;

        /// <summary>
        /// string.Empty when no load is pending.
        /// </summary>
        public string sceneToLoad = string.Empty;
        public bool isLoading;
        public NavigationEventParams currentNavParam = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MAIN);

        private GameObject loadingScreenPrefab;
        private Type loadingScreenType = typeof(LoadingScreen);
        private LoadingScreen loadingScreen;

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                instance = new Navigator();
            }
            return instance;
        }

        public void setLoadingScreenPrefab<T>(GameObject prefab) where T : LoadingScreen
        {
            loadingScreenPrefab = prefab;
            loadingScreenType = typeof(T);
        }

        public void Navigate(NavigationEventParams navParams)
        {
            currentNavParam = navParams;
            switch (navParams.targetType)
            {
                case NavigationEventParams.NavigationTargetType.MOVIE:
                    LoadLevel("VideoPlayer");
                    break;
                case NavigationEventParams.NavigationTargetType.CAPITOL:
                    LoadLevel("Interface_Capitol");
                    break;
                case NavigationEventParams.NavigationTargetType.MAIN:
                    LoadLevel("Interface");
                    break;
                default:
                    LoadLevel(navParams.navigationTarget);
                    break;
            }
        }

        public void LoadLevel(string sceneName)
        {
            Debug.Log("Loading level " + sceneName);
            sceneToLoad = sceneName;
            isLoading = true;
            if (loadingScreen == null && loadingScreenPrefab != null)
            {
                loadingScreen = (LoadingScreen)UnityEngine.Object.Instantiate(loadingScreenPrefab).GetComponent(loadingScreenType);
                UnityEngine.Object.DontDestroyOnLoad(loadingScreen);
            }
            SceneManager.LoadSceneAsync(sceneName).completed += operation => LevelLoaded(sceneName);
        }

        private void LevelLoaded(string sceneName)
        {
            if (sceneToLoad != sceneName)
            {
                return;
            }
            sceneToLoad = string.Empty;
            isLoading = false;
            if (loadingScreen != null)
            {
                UnityEngine.Object.Destroy(loadingScreen.gameObject);
                loadingScreen = null;
            }
        }
    }
}
