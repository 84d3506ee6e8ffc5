/*
 * Download list for non-mobile platforms. Both lists come back null and parse only logs a warning,
 * so callers must handle null arrays.
 */
using UnityEngine;

namespace SelbeRio.Interface.Android
{
    public class GenericDownloadList : IDownloadList
    {
        public override int[] getFileSizez()
        {
            return null;
        }

        public override string[] getFileNames()
        {
            return null;
        }

        public override void parse(string json)
        {
            Debug.LogWarning("This method should not be called if not runing on a mobile platform!");
        }
    }
}
