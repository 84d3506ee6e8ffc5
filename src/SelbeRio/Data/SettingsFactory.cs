/*
 * Holds the settings object in use: GlobalInit sets it at start, the interface reads it.
 */
namespace SelbeRio.Data
{
    public static class SettingsFactory
    {
        public static ISettings Settings { get; private set; }

        public static void setSettingsReference(ISettings settings)
        {
            Settings = settings;
        }
    }
}
