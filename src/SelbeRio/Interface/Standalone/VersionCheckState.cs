/*
 * Outcome of comparing the installed version with the one on the update server.
 */
namespace SelbeRio.Interface.Standalone
{
    public enum VersionCheckState
    {
        OK,
        NEWER_ON_SERVER,
        FAILED
    }
}
