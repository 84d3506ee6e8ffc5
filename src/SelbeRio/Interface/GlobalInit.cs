using System;
using SelbeRio.Data;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Standalone;
using SelbeRio.Interface.Video;
using UnityEngine;
using SelbeRio.Sound;


namespace SelbeRio.Interface
{
public class GlobalInit : MonoBehaviour
{
      public GameObject loadingScreenPrefab = null;

      public Version currentVersion;

      void Awake()
      {
          FullscreenPlayer.isDebug = false;
      }

      void Start()
      {
          currentVersion = new Version(ProductConfig.getInstance().VERSION_STRING);
          VersionCheck.updateURL = ProductConfig.getInstance().UPDATE_URL;
          SettingsFactory.setSettingsReference(SaveDataManager.getInstance());
          Navigator.getInstance().setLoadingScreenPrefab<LoadingScreen>(loadingScreenPrefab);

          if(QualitySettings.GetQualityLevel() != SaveDataManager.getInstance().QualityLevel)
          {
             QualitySettings.SetQualityLevel(SaveDataManager.getInstance().QualityLevel);
          }

          SoundManager.OnSoundManagerCreated -= applySavedVolumes;
          SoundManager.OnSoundManagerCreated += applySavedVolumes;
          applySavedVolumes(SoundManager.getInstance());
          versionCheckDone(VersionCheckState.OK);
      }

      // Each new sound manager (one is made again after a scene's sound player unloads) gets the saved volumes.
      static void applySavedVolumes(SoundManager sManager)
      {
          sManager.getLayerByName("BACKGROUND").Volume = SaveDataManager.getInstance().backgroundVolume;
          sManager.getLayerByName("SFX").Volume = SaveDataManager.getInstance().sfxVolume;
          sManager.getLayerByName("VOICE").Volume = SaveDataManager.getInstance().voiceVolume;
      }

      void versionCheckDone(VersionCheckState state)
      {
          switch (state)
          {
              case VersionCheckState.NEWER_ON_SERVER:
                   Debug.Log("Server has newer version!");
               break;

              case VersionCheckState.OK:
                   Debug.Log("Client has right version.");
               break;

              default:
                   Debug.Log("Version check failed, move on!");
               break;
          }

          #if LICENSE_KEY_BACKEND && UNITY_STANDALONE_WIN
                Navigator.getInstance().LoadLevel("IDActivation");
          #else

              #if FULLY_OFFLINE

              MovieConfig.Create("logo.mp4","DRM","DRM",false,false,false,false,false,MovieConfig.MovieType.STREAMING_ASSETS,true);
              Navigator.getInstance().LoadLevel("PrivacyPolicy");
              
              #elif VIDEO_OFFLINE && LICENSE_STEAM

              MovieConfig.Create("logo.mp4","DRM","DRM",false,false,false,false,false,MovieConfig.MovieType.STREAMING_ASSETS,true);
              Navigator.getInstance().LoadLevel("PrivacyPolicy");

              #elif LICENSE_STEAM && UNITY_STANDALONE_WIN
              
              Navigator.getInstance().LoadLevel("SteamDRM");

              #else

                openLogo();

              #endif
          #endif

      }


      void openLogo()
      {
         MovieConfig.Create("logo.mp4","DRM","DRM",false,false,false,false,false,MovieConfig.MovieType.STREAMING_ASSETS,true);
         Navigator.getInstance().LoadLevel("VideoPlayer");
      }

     void loadPrivacyPolicy()
     {
         if(!SettingsFactory.Settings.AcceptedPrivacyPolicy)
         {
            Navigator.getInstance().LoadLevel("PrivacyPolicy");
            
         }else{
             Navigator.getInstance().LoadLevel("VideoPlayer");
         }
     }
}
}
