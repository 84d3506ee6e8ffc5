/*
 * Holds the per-product settings edited in the inspector and serves them to the rest of the
 * program as a singleton. Awake registers the first instance and, in play mode, keeps it across
 * scene loads. It then scans the public string fields for the "UNDEFINED" placeholder and warns
 * about any it finds. Last, it turns each chapter's elements into one ActionList chapter. Other
 * code reads the settings through getInstance, which logs an error and returns null if no instance
 * has run Awake.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Reflection;
using SelbeRio.Interface.InterfacePlayList;

namespace SelbeRio.Interface
{
    /// <summary>
    /// Awake also runs in the editor, so the placeholder scan and chapter registration happen
    /// outside play mode too.
    /// </summary>
    [ExecuteInEditMode]
    public class ProductConfig:MonoBehaviour
    {
        /// <summary>
        /// The first ProductConfig to run Awake; later copies remove themselves and leave this one
        /// in place.
        /// </summary>
        private static ProductConfig instance;

        /*
         * Visible settings
         */
        [Tooltip("Humanly readable prudct title!")] public string PRODUCT_NAME = "UNDEFINED";
        [Tooltip("Default audio mixer for SoundManager")] public AudioMixerGroup defaultAudioMixer;

        [Tooltip("Android package name")] public string PACKAGE_NAME = "UNDEFINED";
        [Tooltip("Product ID in database")] public string PRODUCT_ID = "UNDEFINED";
        [Tooltip("Version of software for standalone build. For example: 0.0.0.1")] public string VERSION_STRING = "UNDEFINED";
        /// <summary>
        /// Each entry becomes one ActionList chapter, in list order; a null or empty list is
        /// reported as undefined and registers nothing.
        /// </summary>
        [Tooltip("The chapter based structure of the software")] public List<CapitolList> chapters;
        [Tooltip("SKU of in app purchasable product from Android developer console")] public string IAP_ITEM_NAME = "UNDEFINED";
        [Tooltip("Public licensing key from Android developer console")] public string GOOGLE_LICENSING_PUBLIC_KEY = "UNDEFINED";

        //Saving system
        [Tooltip("Folder name in My Documents where saves will be stored")] public string SAVEFILE_FOLDER_NAME = "UNDEFINED";
        [Tooltip("Name of save file that will store the settings")] public string SETTINGS_FILE_NAME = "UNDEFINED";

        //Version URLs for update purposes
        [Tooltip("URL of folder containing the mp4 files for streaming")] public string STREAMING_URL_BASE = "UNDEFINED";
        [Tooltip("URL of folder containing the mp4 file sfor downloading")] public string DOWNLOAD_URL_BASE = "UNDEFINED";
        [Tooltip("Name of file containing the current online setup version")] public string VERSION_FILE_NAME = "UNDEFINED";
        [Tooltip("URL of online setup")] public string UPDATE_URL = "UNDEFINED";

        //Analytics
        [Tooltip("Depracted, should be removed?")] public string CRASH_REPORTING_UUID = "UNDEFINED";

        [Tooltip("Comma separated int array for standalone security, will cause errors if wrong!")] public string SECURITY_DATA = "UNDEFINED";

        private bool _isDebugConfig;

        public bool isDebugConfig
        {
            get
            {
                return _isDebugConfig;
            }
        }

        void Awake()
        {
            // A second copy, from the init scene loaded again, leaves the first in charge.
            if (instance != null && instance != this)
            {
                // Destroy(this) removes only this component; the return keeps the copy from
                // replacing instance or adding its chapters to ActionList a second time.
                Destroy(this);
                return;
            }
            // DontDestroyOnLoad applies only while playing, so it is skipped when Awake runs in
            // the editor.
            if (Application.isPlaying)
            {
                DontDestroyOnLoad(gameObject);
            }
            instance = this;

            List<string> undefinedFields = new List<string>();
            // GetFields() with no binding flags returns only public fields, so the private
            // instance and _isDebugConfig are never scanned.
            FieldInfo[] fields = typeof(ProductConfig).GetFields();
            foreach ( FieldInfo field in fields )
            {
                if ( field.FieldType == typeof(string))
                {
                    // Only the exact placeholder counts; a null or empty string passes the check.
                    if ( field.GetValue(this) as string == "UNDEFINED" )
                    {
                        undefinedFields.Add(field.Name);
                    }
                }
            }

            bool listAvailable = true;

            // A null list and an empty list are handled the same way, so chapters appears once in
            // the warning either way.
            if (chapters == null ) 
            {
                listAvailable = false;
                undefinedFields.Add("chapters");
            }
            else if ( chapters.Count ==0 )
            {
                listAvailable = false;
                undefinedFields.Add("chapters");
            }

            // An object named CONFIG_DEBUG suppresses the warning; otherwise unset PACKAGE_NAME
            // and UPDATE_URL, for example, give "…UNDEFINED: PACKAGE_NAME,UPDATE_URL" in
            // reflection order.
            if ( undefinedFields.Count > 0  && gameObject.name != "CONFIG_DEBUG" )
            {
                Debug.LogWarning("The following are/is UNDEFINED: " + string.Join(",",undefinedFields.ToArray()) );
            }

            if (listAvailable )
            {
                for (int i = 0; i < chapters.Count; i++)
                {
                    // A new list is built from the serialized elements, so ActionList does not
                    // hold the inspector's list itself.
                    ActionList.AddCapitol(new List<InterfaceAction>(chapters[i].elements));
                }
            }
        }

        /// <summary>
        /// When nothing is registered, this still returns null after logging, and callers that read
        /// a field from it will throw.
        /// </summary>
        public static ProductConfig getInstance()
        {
            if ( instance == null)
            {
                Debug.LogError("ProductConfig does not exist!");
            }
            return instance;
        }
    }
}
