/*
 * The settings kept in the settings save file; each name is its key in the file.
 */
namespace SelbeRio.Data
{
    public enum SettingsType
    {
        RESOLUTION,
        BACKGROUND_VOLUME,
        SFX_VOLUME,
        VOICE_VOLUME,
        MOVIE_VOLUME,
        QUALITY,
        PLAYED_INTRO,
        GGS_ASK_STATE,
        GGS_AUTO_LOGIN,
        OWNS_FULL_VERSION,
        USED_KEY,
        VERSION,
        PROMPT_FOR_UPDATE,
        ACCEPTED_PRIVACY_POLICY,
        OFFLINE_VIDEO
    }
}
