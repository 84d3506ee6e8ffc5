/*
 * On the first Start in a run, DebugBuildStateIndicator registers SaveDataManager as the settings
 * object and pushes the saved volumes to the sound layers. It then tints sRenderer according to
 * DebugBuildGameEndState.lastState: 1 gives green, -1 leaves the colour unchanged, and any other
 * value gives red.
 */
using SelbeRio.Common;
using SelbeRio.Data;
using SelbeRio.Reflection;
using UnityEngine;

namespace SelbeRio.Interface.DebugUtils
{
    public static class DebugBuildGameEndState
    {
        /// <summary>
        /// -1 means no result to show; DebugSceneButton resets the value to -1 before loading a
        /// scene.
        /// </summary>
        public static int lastState = -1;
    }

    public class DebugBuildStateIndicator : MonoBehaviour
    {
        /// <summary>
        /// Static, so the settings and volume setup runs only once per run, even across scene
        /// loads.
        /// </summary>
        private static bool firstConstruct = true;
        void Start()
        {
            if (firstConstruct)
            {
                firstConstruct = false;
                SettingsFactory.setSettingsReference(Data.SaveDataManager.getInstance());
                SelbeRio.Sound.SoundManager.getInstance().getLayerByName("BACKGROUND").Volume = Data.SaveDataManager.getInstance().backgroundVolume;
                SelbeRio.Sound.SoundManager.getInstance().getLayerByName("SFX").Volume = Data.SaveDataManager.getInstance().sfxVolume;
                SelbeRio.Sound.SoundManager.getInstance().getLayerByName("VOICE").Volume = Data.SaveDataManager.getInstance().voiceVolume;
            }
            if (DebugBuildGameEndState.lastState == -1)
                return;
            Color c;
            if (DebugBuildGameEndState.lastState == 1)
                c = new Color(0, 1, 0);
            else
                c = new Color(1, 0, 0);
            sRenderer.color = c;
        }

        void Update()
        {
        }

        public SpriteRenderer sRenderer;
    }
}
