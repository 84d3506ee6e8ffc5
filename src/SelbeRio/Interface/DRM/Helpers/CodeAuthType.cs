/*
 * Kind of device identifier a licence is bound to: none, Android ID, Google account or Windows
 * hardware. The name goes to the activation server and the number to the save file.
 */
namespace SelbeRio.Interface.DRM.Helpers
{
    public enum CodeAuthType
    {
        NONE,
        A_ID,
        G_ID,
        HW_ID
    }
}
