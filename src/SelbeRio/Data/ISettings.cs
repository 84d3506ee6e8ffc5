/*
 * The user's settings as the interface reads and changes them; SaveDataManager keeps them in the
 * settings save file. Changing one raises SettingsChanged with its type.
 */
using UnityEngine;

namespace SelbeRio.Data
{
    public interface ISettings
    {
        event SettingsTypeDelegate SettingsChanged;

        bool OwnsFullVersion { get; set; }
        bool UsedKeyToActivate { get; set; }
        bool promptForUpdate { get; set; }
        bool playedIntro { get; set; }
        bool AcceptedPrivacyPolicy { get; }
        bool isFullScreen { get; }

        float backgroundVolume { get; }
        float sfxVolume { get; set; }
        float voiceVolume { get; set; }

        Resolution resolution { get; set; }
        Resolution getActualCurrentResolution();

        int QualityLevel { get; set; }
        string QualityLevelName { get; }
    }
}
