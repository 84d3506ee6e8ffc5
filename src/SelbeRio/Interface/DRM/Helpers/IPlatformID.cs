/*
 * A source of this device's identifier and the kind of identifier it gives.
 */
namespace SelbeRio.Interface.DRM.Helpers
{
    public interface IPlatformID
    {
        CodeAuthType getAuthType();

        string getID();
    }
}
