using UnityEngine;
using System;
using System.Collections.Generic;
using SelbeRio.Data;
using SelbeRio.Common;

namespace SelbeRio.Interface.Data
{
    /// <summary>
    /// Interface settings abstract object, to handle on a programatic level.
    /// </summary>
    public class SaveDataManager : ISettings
    {
        private static SaveDataManager instance = null;

        private const int SETTINGS_FILE_VERSION = 8;
        private JSONSaveFile saveFile = null;


        /// <summary>
        /// Settings changed event, for the settings to be applied.
        /// </summary>
        public event SettingsTypeDelegate SettingsChanged;

        /// <summary>
        /// Constructor of the SaveDataManager object
        /// Loads the file if there is one, or, if there is none, it constructs one.
        /// </summary>
        private SaveDataManager()
        {
            bool forceSimulate = false;
            //debug stuff
            #if UNITY_IPHONE
            forceSimulate = false;
            #endif

            #if UNITY_ANDROID
            forceSimulate = false;
            #endif

            #if UNITY_WP8
            forceSimulate = false;
            #endif

            #if UNITY_WEBPLAYER
            forceSimulate = true;
            #endif

            instance = this;
            saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, ProductConfig.getInstance().SETTINGS_FILE_NAME, Application.isMobilePlatform || forceSimulate, false);
            if (saveFile.newSaveFile)
            {
                saveFile[SettingsType.RESOLUTION.ToString()] = StringUtils.resolutionToString(getActualCurrentResolution());
                saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat = 0.126f;
                saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat = 0.7f;
                saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat = 1.0f;
                saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat = 1.0f;
                saveFile[SettingsType.QUALITY.ToString()].AsInt = QualitySettings.GetQualityLevel();
                saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool = false;
                saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool = true;
                saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool = true;
                saveFile[SettingsType.OWNS_FULL_VERSION.ToString()].AsBool = false; //For local optimization
                saveFile[SettingsType.USED_KEY.ToString()].AsBool = false; //This means that we dont have a key, and need to verify it.
                saveFile[SettingsType.VERSION.ToString()].AsInt = SETTINGS_FILE_VERSION;
                saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = true;
                saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = false;

                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = false;
                saveFile.flush();
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < SETTINGS_FILE_VERSION)
            {
                updateSaveFile();
            }
        }

        public bool promptForUpdate
        {
            get { return saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = value;
                applySettingsChange(SettingsType.PROMPT_FOR_UPDATE);
            }
        }

        public bool UsedKeyToActivate
        {
            get { return saveFile[SettingsType.USED_KEY.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.USED_KEY.ToString()].AsBool = value;
                applySettingsChange(SettingsType.USED_KEY);
            }
        }

        public bool GGSAutoLogin
        {
            get { return saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool = value;
                applySettingsChange(SettingsType.GGS_AUTO_LOGIN);
            }
        }

        public float backgroundVolume
        {
            get
            {
                return saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }
                saveFile[SettingsType.BACKGROUND_VOLUME.ToString()].AsFloat = value;
                applySettingsChange(SettingsType.BACKGROUND_VOLUME);
                SelbeRio.Sound.SoundManager.getInstance().getLayerByName("BACKGROUND").Volume = value;
            }
        }

        public float sfxVolume
        {
            get { return saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }
                saveFile[SettingsType.SFX_VOLUME.ToString()].AsFloat = value;
                applySettingsChange(SettingsType.SFX_VOLUME);
                SelbeRio.Sound.SoundManager.getInstance().getLayerByName("SFX").Volume = value;
            }
        }

        public float voiceVolume
        {
            get { return saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }
                saveFile[SettingsType.VOICE_VOLUME.ToString()].AsFloat = value;
                applySettingsChange(SettingsType.VOICE_VOLUME);
                SelbeRio.Sound.SoundManager.getInstance().getLayerByName("VOICE").Volume = value;
            }
        }

        public float MovieVolume
        {
            get { return saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new Exception("Invalid value, must be between 0f and 1f!");
                }
                saveFile[SettingsType.MOVIE_VOLUME.ToString()].AsFloat = value;
                applySettingsChange(SettingsType.MOVIE_VOLUME);
            }
        }

        public int QualityLevel
        {
            get { return saveFile[SettingsType.QUALITY.ToString()].AsInt; }
            set
            {
                if (value < 0 || value >= QualitySettings.names.Length)
                {
                    throw new Exception("Invalid value, must be between 0 and " + QualitySettings.names.Length + "!");
                }
                saveFile[SettingsType.QUALITY.ToString()].AsInt = value;
                applySettingsChange(SettingsType.QUALITY);
            }
        }

        public string QualityLevelName
        {
            get
            {
                return QualitySettings.names[QualityLevel];
            }
        }

        public bool playedIntro
        {
            get { return saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool; }
            set { 	saveFile[SettingsType.PLAYED_INTRO.ToString()].AsBool = value;
                applySettingsChange(SettingsType.PLAYED_INTRO);
            }
        }

        public Resolution resolution
        {
            get {
                return StringUtils.stringToResolution(saveFile[SettingsType.RESOLUTION.ToString()]);
            }
            set
            {
                saveFile[SettingsType.RESOLUTION.ToString()] = StringUtils.resolutionToString(value);
                applySettingsChange(SettingsType.RESOLUTION);
            }
        }

        public bool OfflineVideoStorage
        {
            get
            {
                return saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool;
            }
            set
            {
                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = value;
                applySettingsChange(SettingsType.OFFLINE_VIDEO);
            }
        }

        /// <summary>
        /// This is the flag for accessing the GGS service in offline mode.
        /// </summary>
        public bool GGSAskState
        {
            get { return saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool = value;
                applySettingsChange(SettingsType.GGS_ASK_STATE);
            }
        }

        /// <summary>
        /// This is the flag for checking if the user has accepted with or without knowledge, the privacy policy.
        /// </summary>
        public bool AcceptedPrivacyPolicy
        {
            get { return saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool; }
            set
            {
                saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = value;
                applySettingsChange(SettingsType.ACCEPTED_PRIVACY_POLICY);
            }
        }

        /// <summary>
        /// Used for a quick resource solution.
        /// </summary>
        bool ownsGames = false;

        /// <summary>
        /// Flag for knowing if the user consumed a registration code, which means he obtained a full version.
        /// </summary>
        public bool OwnsFullVersion
        {
            get {
                
                return ownsGames;
            }
            set
            {
                if (value != ownsGames)
                {
                    ownsGames = value;
                    if (SettingsChanged != null)
                        SettingsChanged(SettingsType.OWNS_FULL_VERSION);
                }
            }
        }


        private bool _isFullScreen = true;

        public bool isFullScreen
        {
            get
            {
                return _isFullScreen;
            }
            set
            {
                _isFullScreen = value;
            }
        }

        /// <summary>
        /// This method retrieves the actual, effective resolution at the proper time. 
        /// </summary>
        /// <returns>The actual current resolution.</returns>
        public Resolution getActualCurrentResolution()
        {
            return new Resolution() { width = Screen.width, height = Screen.height };
        }

        private void applySettingsChange(SettingsType type)
        {
            saveFile.flush();
            if (SettingsChanged != null)
            {
                SettingsChanged(type);
            }
        }

        /// <summary>
        /// Resets the settings changed event.
        /// </summary>
        public void resetSettingsChangedEvent()
        {
            SettingsChanged = null;
        }


        /// <summary>
        /// Updates the save file to the latest version in settings file to accomodate new things.
        /// </summary>
        private void updateSaveFile()
        {
            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 2)
            {
                saveFile[SettingsType.OFFLINE_VIDEO.ToString()].AsBool = false;
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 3)
            {
                saveFile[SettingsType.GGS_ASK_STATE.ToString()].AsBool = true;
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 4)
            {
                saveFile[SettingsType.GGS_AUTO_LOGIN.ToString()].AsBool = true; //Sets the auto login to true for the offline login users.
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 4)
            {
                saveFile[SettingsType.OWNS_FULL_VERSION.ToString()].AsBool = true; //For local optimization
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 5)
            {
                saveFile[SettingsType.USED_KEY.ToString()].AsBool = false; //Needed for offline drm support
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 6)
            {
                saveFile[SettingsType.PROMPT_FOR_UPDATE.ToString()].AsBool = true; //Notify for new versions. Enabled by default.
            }

            if (saveFile[SettingsType.VERSION.ToString()].AsInt < 8)
            {
                saveFile[SettingsType.ACCEPTED_PRIVACY_POLICY.ToString()].AsBool = false; //The privacy policy flag.
            }

            saveFile[SettingsType.VERSION.ToString()].AsInt = SETTINGS_FILE_VERSION;
            saveFile.flush();
            Debug.Log("Performed SaveFileUpdate");
        }
        /// <summary>
        /// Gets the instance of this settings object.
        /// </summary>
        /// <returns>The instance.</returns>
        public static SaveDataManager getInstance()
        {
            if (instance == null)
            {
                new SaveDataManager();
            }
            return instance;
        }

        public void SetCustom<T>(string name, T value)
        {
            foreach (SettingsType type in Enum.GetValues(typeof(SettingsType)))
            {
                if (name == type.ToString())
                {
                    throw new Exception("Invalid custom flag name, cannot be the same as a flag name defined in SettingsType!");
                }
            }

            int number;
            if (Int32.TryParse(name, out number))
            {
                throw new Exception("Custom flag name cannot be number.");
            }

            if (CheckType<T>() == false)
                throw new Exception("Invalid type for custom flag, it can be string, int, bool or float!");

            if (typeof(T) == typeof(string))
                saveFile[name] = value as string;
            if (typeof(T) == typeof(int))
                saveFile[name].AsInt = Convert.ToInt32(value);
            if (typeof(T) == typeof(bool))
                saveFile[name].AsBool = Convert.ToBoolean(value);
            if (typeof(T) == typeof(float))
                saveFile[name].AsFloat = (float)Convert.ToDouble(value);

            saveFile.flush();
        }

        public bool GetCustom<T>(string name, out T result)
        {

            if (CheckType<T>() == false)
                throw new Exception("Invalid type for custom flag, it can be string, int, bool or float!");
            if (saveFile.HasFlag(name) == false)
            {
                //custom flag is not defined, return null/0/false
                if (typeof(T) == typeof(string))
                    result = (T)Convert.ChangeType(String.Empty, typeof(T));
                else
                    if (typeof(T) == typeof(int))
                    result = (T)Convert.ChangeType(0, typeof(T));
                else
                    if (typeof(T) == typeof(bool))
                    result = (T)Convert.ChangeType(false, typeof(T));
                else
                    result = (T)Convert.ChangeType(0f, typeof(T));
                Debug.LogWarning("Custom flag was not defined, returning null/0/false");
                return false;
            }

            //custom flag is define, return appropriate value


            if (typeof(T) == typeof(string))
                result = (T)Convert.ChangeType(saveFile[name].Value.ToString(), typeof(T));
            else
                if (typeof(T) == typeof(int))
                result = (T)Convert.ChangeType(saveFile[name].AsInt, typeof(T));
            else
                if (typeof(T) == typeof(bool))
                result = (T)Convert.ChangeType(saveFile[name].AsBool, typeof(T));
            else
                result = (T)Convert.ChangeType(saveFile[name].AsFloat, typeof(T));

            return true;
        }

        private bool CheckType<T>()
        {
            var validTypes = new List<Type>();
            validTypes.Add(typeof(string));
            validTypes.Add(typeof(int));
            validTypes.Add(typeof(bool));
            validTypes.Add(typeof(float));
            foreach (var type in validTypes)
            {
                if (typeof(T) == type)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
