/*
 * Handler of ISettings.SettingsChanged: told which setting changed.
 */
namespace SelbeRio.Data
{
    public delegate void SettingsTypeDelegate(SettingsType type);
}
